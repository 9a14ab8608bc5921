using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Crea el canal de sesión del contrato T hacia net.tcp://{valueA}/{valueB}, donde valueA es
    /// el host:puerto del appserver y valueB el nombre del servicio.
    /// </summary>
    public class ServiceWrapper<T>
    {
        #region Propiedades
        public T Channel { get; private set; }
        #endregion
        #region Constructor
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> fabrica = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = fabrica.CreateChannel();
        }
        #endregion
    }
}
