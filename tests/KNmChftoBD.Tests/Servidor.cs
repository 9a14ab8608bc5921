using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using AppServer;
using KNmChftoBD;
using Xunit;

namespace KNmChftoBD.Tests
{
    /// <summary>
    /// Hospeda el servidor sustituto en un puerto libre de loopback para todas las pruebas.
    /// </summary>
    public class Servidor : IDisposable
    {
        public const string Usuario = "ana";
        public const string Clave = "secreto";
        public readonly int Puerto = PuertoLibre();
        private ServiceHost host;

        public Servidor()
        {
            host = ServidorAplicacion.Iniciar(Puerto, Usuario, Clave, new[] { "Clientes", "Nomina" });
        }

        public static int PuertoLibre()
        {
            TcpListener escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto;
        }

        /// <summary>
        /// Cierra el host y lo abre otra vez en el mismo puerto: las sesiones abiertas se pierden.
        /// </summary>
        public void Reiniciar()
        {
            host.Abort();
            host = ServidorAplicacion.Iniciar(Puerto, Usuario, Clave, new[] { "Clientes", "Nomina" });
        }

        public KNmChfto Conectar(string clave = Clave)
        {
            KNmChfto gateway = new KNmChfto();
            gateway.Set_Appserver("localhost:" + Puerto, "KNmChftoWCF");
            object datos;
            string error;
            gateway.ProgramLogin(new object[] { Usuario, clave }, out datos, out error);
            return gateway;
        }

        public void Dispose()
        {
            host.Abort();
        }
    }

    [CollectionDefinition("Servidor")]
    public class ColeccionServidor : ICollectionFixture<Servidor>
    {
    }
}
