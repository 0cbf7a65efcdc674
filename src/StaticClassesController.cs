/*
 * Gives one static entry point that resets CheckpointManager's state.
 */
using UnityEngine;

public class StaticClassesController : MonoBehaviour
{

    public static void Reset()
    {
        CheckpointManager.Reset();
    }
}
