/*
 * Base for scroll list items; Init does nothing unless a subclass overrides it.
 */
using System.Collections.Generic;
using UnityEngine;

    public class BaseItemController : MonoBehaviour
    {
        public virtual void Init(object obj, Dictionary<string, object> initParams)
        {
        }
    }
