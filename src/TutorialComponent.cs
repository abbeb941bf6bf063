/*
 * Shows tutorial messages, each spoken by one of three characters, and chains any queued messages.
 * Init activates the chosen character, sets its localized text and subscribes Handler to
 * mouse-down. Any press calls Hide for the current type. Hide either shows the next queued message
 * in the same window or, when the queue is empty, unsubscribes and closes the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Tutorial windows
class TutorialComponent : MainWindowScript
{
	private TutorialType tutType;

	// Costume all personajes
	public GameObject zombie; // -- Animations
	public GameObject commandor;
	public GameObject woman;
	public tk2dTextMesh zombieWords; // -- Text
	public tk2dTextMesh commandorWords;
	public tk2dTextMesh womanWords;
	public Queue<QueueElement> queue = new Queue<QueueElement>();

	// Show current tutorial window
	public void Init(TutorialType _tutType, TutorialPersType persType, string textTag)
	{
		tutType = _tutType;
	
		// Inicialise personaje animation and text
		tk2dTextMesh words = null;
		// An unlisted persType leaves words null, so the text assignment below throws.
		switch (persType)
		{
		case TutorialPersType.Commandor:
			commandor.SetActive(true); 
			zombie.SetActive(false);
			woman.SetActive(false); 
			words = commandorWords;
			break;
		case TutorialPersType.Zombie: 
			commandor.SetActive(false);
			zombie.SetActive(true);
			woman.SetActive(false); 
			words = zombieWords;
			break;
		case TutorialPersType.Woman:  
			commandor.SetActive(false);
			zombie.SetActive(false); 
			woman.SetActive(true);
			words = womanWords;
			break;
		}
		words.text = LanguageDispatcher.instance.GetString(textTag);
		
		// Close tutorial if play touch in any place
		if (MouseDispatcher.instance.onMouseDown == null || 
		    !System.Linq.Enumerable.Contains(MouseDispatcher.instance.onMouseDown.GetInvocationList(), (MouseDispatcher.MouseEvent)Handler))
		{
			// Init runs again for every queued message, and this check stops Handler from being
			// added twice, so one press advances only one message.
			MouseDispatcher.instance.onMouseDown += Handler;
		}
	}
	// Add window in queue
	public void AddInQueue(TutorialType _tutType, TutorialPersType _persType, string _textTag)
	{
		// Enqueueing does not open anything; queued messages appear only when the current one is
		// hidden.
		queue.Enqueue(new QueueElement(_tutType, _persType, _textTag));
	}
	// Open all tutorial in order
	void Handler (int butIndex, Vector3 pos, MouseEventReceiver mer)
	{
		Hide(tutType);
	}
	public void Hide(TutorialType _type)
	{
		// A Hide call for a type other than the one shown is ignored.
		if (tutType == _type)
		{
			if (queue.Count == 0)
			{
				if (MouseDispatcher.instance.onMouseDown != null)
				{
					MouseDispatcher.instance.onMouseDown -= Handler;
				}
			
				// The open check skips Close for a window that is already closed.
				if (windowController.IsOpened)
				{
					windowController.Close();
				}
			}
			else
			{
				QueueElement elem = queue.Dequeue();
				Init(elem.tutType, elem.persType, elem.textTag);
			}
		}
	}

	/// <summary>
	/// Holds the three Init arguments for a deferred message.
	/// </summary>
	public class QueueElement
	{
		public TutorialType tutType;
		public TutorialPersType persType;
		public string textTag;

		public QueueElement(TutorialType _tutType, TutorialPersType _persType, string _textTag)
		{
			tutType = _tutType;
			persType = _persType;
			textTag = _textTag;
		}
	}
}
