/*
 * Holds the application mode and a colour-effect reference, and creates an EventsController bound
 * to its own GameObject when the scene starts.
 */
using ZALLAVIA;
using UnityEngine;

public class SystemManager : Singleton<SystemManager>
{
    public ApplicationMode applicationMode = ApplicationMode.standaloneViewer;
    public AmplifyColorEffect sypostColors;
    public EventsController evtcontrols;

    private void Start()
    {
        evtcontrols = new EventsController(gameObject);
        DoInit();
    }

    private void DoInit()
    {
    }
}
