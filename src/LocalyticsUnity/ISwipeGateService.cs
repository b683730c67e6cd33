/*
 * Shows a swipe gate styled by Properties and reports a pass or a cancel through two callbacks
 * that each take a string message.
 */
namespace LocalyticsUnity
{
    public delegate void OnGatePassed(string msg);
    public delegate void OnGateCancelled(string msg);

    public interface ISwipeGateService
    {
        SwipeGateProperties Properties { get; set; }
        bool ShowSwipeGate(OnGatePassed onGatePassed, OnGateCancelled onGateCancelled);
    }
}
