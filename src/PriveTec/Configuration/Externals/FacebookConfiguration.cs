/*
 * Reads and writes one enabled flag; a missing key reads as false, and writing stores "True" or
 * "False".
 */
namespace PriveTec.Configuration.Externals
{
    public class FacebookConfiguration
    {
        public FacebookConfiguration()
        {
        }

        public bool Enabled { get; set; }

        public virtual void Deserialize(IDataStore meta)
        {
            Enabled = meta["Facebook.Enabled"].ToBoolean();
        }

        public virtual void Serialize(IDataStore meta)
        {
            meta["Facebook.Enabled"] = Enabled.ToString();
        }
    }
}
