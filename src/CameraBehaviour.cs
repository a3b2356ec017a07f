/*
 * Slides the camera forward one terrain stretch each time a challenge-completed event fires. Start
 * records the current position as the target and subscribes. Each event pushes the target further
 * along the forward axis, and a single coroutine eases the transform toward it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CameraBehaviour : MonoBehaviour
{
    private Vector3 moveTarget;
    private Coroutine moveRoutine;

    private static CameraBehaviour cameraBehaviour;
    public static CameraBehaviour instance
    {
        get
        {
            if (cameraBehaviour == null)
            {
                cameraBehaviour = FindObjectOfType<CameraBehaviour>();
                if (cameraBehaviour == null)
                {
                    Debug.Log("You must have at least one camera behaviour in the scene!");
                }
            }
            return cameraBehaviour;
        }
    }
    
    public void Start()
    {
        moveTarget = gameObject.transform.position;
        EventManager.StartListening(GameEvent.ChallengeCompleted, MoveCamera);
    }

    private void MoveCamera()
    {
        moveTarget += Vector3.forward * TerrainGenerator.STRETCH_LENGTH;
        // If a move is already running, the event only extends its target and no second coroutine
        // starts.
        if (moveRoutine == null) { moveRoutine = StartCoroutine(Move()); }
    }

    private IEnumerator Move()
    {
        while (Vector3.Distance(transform.position, moveTarget)>=0.1f)
        {
            // Each frame covers a deltaTime fraction of the remaining distance, so motion slows
            // near the target; the loop stops within 0.1 units of it.
            transform.position = Vector3.Lerp(transform.position, moveTarget, Time.deltaTime);
            yield return null;
        }
        moveRoutine = null;
    } 
}
