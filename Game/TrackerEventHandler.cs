using UnityEngine;
 
//
// This MonoBehaviour registers itself with the QCARBehaviour on the same object to receive tracker events
//
public class TrackerEventHandler : MonoBehaviour, ITrackerEventHandler
{
    private void Start()
    {
        QCARBehaviour qcarBehaviour = GetComponent<QCARBehaviour>();
        // A missing QCARBehaviour on this object is skipped, and then no tracker events arrive.
        if (qcarBehaviour)
        {
            qcarBehaviour.RegisterTrackerEventHandler(this);
        }
    }
 
    //
    // Called when the trackables are updated
    //
    public void OnTrackablesUpdated()
    { 
    } 
}
