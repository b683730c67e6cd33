/*
 * Accepts one AnalyticsEvent per Send call and returns nothing.
 */
namespace PriveTec.Analytics
{
    public interface IAnalyticsService
    {
        void Send(AnalyticsEvent item);
    }
}
