namespace Garletor.Common.Licensing.Provider.Nalpeiron
{
    /// <summary>
    /// The proxy that online activation and deactivation go through; no address means none.
    /// </summary>
    public class ProxyInfo
    {
        private string _address;
        private int _port;

        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }

        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }
    }
}
