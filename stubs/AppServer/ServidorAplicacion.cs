// Sustituto del servidor de aplicaciones, que no se puede obtener: hospeda IKNmChftoWCF en
// net.tcp://localhost:PUERTO/KNmChftoWCF y responde con lo que recibe, para que el gateway corra.
// Uso: AppServer.exe PUERTO USUARIO CLAVE [PROVEEDOR...]
using System;
using System.Linq;
using System.ServiceModel;
using KNmChftoBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorAplicacion : IKNmChftoWCF
    {
        #region Configuración
        private static string usuario;
        private static string clave;
        private static string[] proveedores;
        private bool sesionIniciada;

        /// <summary>
        /// Abre el servicio en el puerto dado con las credenciales y proveedores aceptados.
        /// </summary>
        public static ServiceHost Iniciar(int puerto, string pUsuario, string pClave, string[] pProveedores)
        {
            usuario = pUsuario;
            clave = pClave;
            proveedores = pProveedores;
            ServiceHost host = new ServiceHost(typeof(ServidorAplicacion));
            host.AddServiceEndpoint(typeof(IKNmChftoWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + puerto + "/KNmChftoWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Uso: AppServer.exe PUERTO USUARIO CLAVE [PROVEEDOR...]");
                Environment.Exit(2);
            }
            Iniciar(int.Parse(args[0]), args[1], args[2], args.Skip(3).ToArray());
            Console.WriteLine("Escuchando en net.tcp://localhost:" + args[0] + "/KNmChftoWCF");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
        #endregion
        #region Auxiliares
        /// <summary>
        /// Escribe una línea con la operación y lo recibido, y exige una sesión iniciada.
        /// </summary>
        private void Registrar(string operacion, params object[] recibido)
        {
            Console.WriteLine(operacion + "(" + string.Join(", ", recibido.Select(Texto)) + ")");
            if (!sesionIniciada)
                throw new FaultException("Sesión no iniciada");
        }

        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "[" + string.Join(", ", arreglo.Select(Texto)) + "]";
        }

        private void RegistrarProveedor(string operacion, string proveedor, params object[] recibido)
        {
            Registrar(operacion, new object[] { proveedor }.Concat(recibido).ToArray());
            if (!proveedores.Contains(proveedor))
                throw new FaultException("Proveedor desconocido: " + proveedor);
        }
        #endregion
        #region Sesión
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + Texto(pDataIN) + ")");
            sesionIniciada = pDataIN != null && pDataIN.Length >= 2
                && Convert.ToString(pDataIN[0]) == usuario && Convert.ToString(pDataIN[1]) == clave;
            if (!sesionIniciada)
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave no válidos";
                return 1;
            }
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }
        #endregion
        #region Operaciones
        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", (object)pDataIN);
            return Devolver(pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Registrar("Procesar", (object)pDataIn);
            return Devolver(pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Registrar("Progreso", (object)pDataIn);
            return Devolver(pDataIn, out pDataOut, out pStError);
        }

        private static int Devolver(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pDataOut = pDataIn;
            pStError = "";
            return pDataIn.Length;
        }
        #endregion
        #region Proveedores DataSnap
        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            return string.Join(",", proveedores);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RegistrarProveedor("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return string.Join("|", new object[] { CommandText }.Concat(Params));
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            RegistrarProveedor("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return Delta;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            RegistrarProveedor("AS_DataRequest", ProviderName, (object)Data);
            return string.Join("|", Data);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            RegistrarProveedor("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            RegistrarProveedor("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            RegistrarProveedor("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }
        #endregion
    }
}
