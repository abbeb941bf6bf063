/*
 * Defines an empty component whose Start method does nothing.
 */
using UnityEngine;

using Parse;

public class TestParse : BaseBehaviour
{
    void Start ()
    {
    }

}
