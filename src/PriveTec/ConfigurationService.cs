using PriveTec.Analytics;

namespace PriveTec
{
    namespace Configuration
    {
    }
}
