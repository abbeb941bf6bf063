/*
 * On Awake, shows or hides its GameObject or turns its collider on or off, depending on whether
 * the running build matches the block's chosen platform. It can also move the listed transforms to
 * new local positions. The platform test and status pick the effect, and moves happen only on a
 * matching platform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class StandaloneBlock : BaseBehaviour
{
    #region Unity properties

    public StandaloneStatus status;
    public BoxCollider collider;
    public List<ObjectToReplace> objectsToReplace = new List<ObjectToReplace>();
    public BlockDependentPalatform dependentPlatform;

    #endregion

    #region Unity Methods

    private void Awake()
    {
        bool platformMatches = false;

        // Only Standalone, when the workflow reports a standalone version, and Android, in every
        // case, count as a match; WebPlayer and IOS never match.
        switch (dependentPlatform)
        {
            case BlockDependentPalatform.Standalone:
                platformMatches = GameService.instance.mainWorkflow.IsStandaloneVersion;
                break;
            case BlockDependentPalatform.WebPlayer:
                break;
            case BlockDependentPalatform.Android:
                platformMatches = true;
                break;
            case BlockDependentPalatform.IOS:
                break;
        }

        bool moveObjects = true;

        switch (status)
        {
            case StandaloneStatus.Active:
                gameObject.SetActive(platformMatches);
                break;

            case StandaloneStatus.Inactive:
                gameObject.SetActive(!platformMatches);
                break;

            case StandaloneStatus.ActiveCollider:
                collider.enabled = platformMatches;
                break;

            case StandaloneStatus.InactiveCollider:
                collider.enabled = !platformMatches;
                break;

            // Moves happen only outside the free version, and the active state changes only on a
            // matching platform, where it follows the free-version flag.
            case StandaloneStatus.ActiveInFreeVersion:
                moveObjects = !GameService.instance.mainWorkflow.parameters.freeVersion;
                if (platformMatches)
                {
                    gameObject.SetActive(GameService.instance.mainWorkflow.parameters.freeVersion);
                }
                break;
            
            // Any other status changes nothing and moves nothing.
            default:
                moveObjects = false;
                break;
        }

        if (platformMatches && moveObjects)
        {
            foreach (var objectToReplace in objectsToReplace)
            {
                objectToReplace.transform.localPosition = objectToReplace.newLocalPosition;
            }
        }
    }

    #endregion
}
/// <summary>
/// Serializable so each entry can be set in the inspector as a transform and its target local
/// position.
/// </summary>
[Serializable]
internal class ObjectToReplace
{
    public Transform transform;
    public Vector3 newLocalPosition;
}
