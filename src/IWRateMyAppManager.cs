/*
 * Keeps one rate-app manager component alive across scene loads. It passes the outcome of the rate
 * dialog to subscribers of OnRateDialogEvent as a cancel, later or rate value.
 */
using UnityEngine;

public class IWRateMyAppManager : MonoBehaviour
{
		#region static

		public enum RateType
		{
				CANCEL,
				LATER,
				RATE
		}

		#region singleton

		private static IWRateMyAppManager instance = null;

		public static IWRateMyAppManager Instance {
				// The first access creates a GameObject that carries the component; Awake then
				// renames it and marks it to survive scene changes.
				get {
						// Instance required for the first time, we look for it
						if (instance == null) {
								// Creation of GameObject
								var t_manager = new GameObject ("RateMyAppManager");
								// Add the Singleton script
								instance = t_manager.AddComponent<IWRateMyAppManager> ();
						}
						return instance;
				}

				private set {
				}
		}

		#endregion

		#region delegate

		public delegate void RateDialogDelegate (RateType rateType);

		public event RateDialogDelegate OnRateDialogEvent;

		#endregion

		#endregion

		private string url;

		#region Class methods

		private void Awake ()
		{
				// Survives scene transitions
				DontDestroyOnLoad (this);

				name = "RateMyAppManager";
		}

		#region Init

		/// <summary>
		/// Initialize the Rate service.
		/// </summary>
		public void Init ()
		{
		}

		#endregion

		#endregion

		#region Free API

		public static void ShowRateMyAppDialog (string titleMessage, string rateMessage, string yesButtonLabel, string noButtonLabel, string laterButtonLabel)
		{
		}

		#endregion

		#region Internal Events API

		/// <summary>
		/// Each of these handlers raises the event only when it has a subscriber, because invoking
		/// a null event would throw.
		/// </summary>
		private void RateDialogCancel ()
		{
				if (OnRateDialogEvent != null) {
						OnRateDialogEvent (RateType.CANCEL);
				}
		}

		private void RateDialogLater ()
		{
				if (OnRateDialogEvent != null) {
						OnRateDialogEvent (RateType.LATER);
				}
		}

		private void RateDialogRate ()
		{
				if (OnRateDialogEvent != null) {
						OnRateDialogEvent (RateType.RATE);
				}
		}

		#endregion
}
