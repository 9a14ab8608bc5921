/*
 * Runs one short check for each gateway operation against the shared substitute server. Most
 * checks rely on the stub sending back what it received, such as the array, its length or a field
 * of it. That makes each expected value traceable to the arguments the test passes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmChftoBD.Tests
{
    /// <summary>
    /// Una prueba corta por cada trabajo del gateway contra el servidor sustituto.
    /// </summary>
    [Collection("Servidor")]
    public class TrabajosTests
    {
        private readonly Servidor servidor;

        public TrabajosTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        #region Conexión e inicio de sesión
        [Fact]
        public void ProgramLogin_AceptaLaClaveCorrectaYRechazaLaIncorrecta()
        {
            // Built by hand instead of through Conectar, so that the ProgramLogin results can be
            // asserted directly.
            KNmChfto gateway = new KNmChfto();
            gateway.Set_Appserver("localhost:" + servidor.Puerto, "KNmChftoWCF");
            object datos;
            string error;
            Assert.Equal(0, gateway.ProgramLogin(new object[] { Servidor.Usuario, Servidor.Clave }, out datos, out error));
            Assert.Equal(new object[] { Servidor.Usuario }, (object[])datos);
            // A second login with the wrong key on the same gateway returns 1 and the stub's
            // message. It also leaves that server session closed again.
            Assert.Equal(1, gateway.ProgramLogin(new object[] { Servidor.Usuario, "mala" }, out datos, out error));
            Assert.Equal("Usuario o clave no válidos", error);
        }
        #endregion

        #region Operaciones
        [Fact]
        public void BuscarFechaServidor_DevuelveElRelojDelServidor()
        {
            KNmChfto gateway = servidor.Conectar();
            // The stub returns DateTime.Now from the same process, so a one-minute window absorbs
            // the delay of the round trip.
            Assert.InRange(gateway.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasYAsignaEmpresa_LleganAlServidor()
        {
            KNmChfto gateway = servidor.Conectar();
            // Both operations return nothing, so the test captures the console where the stub's
            // Registrar writes each call, which works because the host runs in this same process.
            // Console.Out is shared across the process, so the finally block restores it even if a
            // call throws. Texto prints arrays in brackets, hence "[EMP7]".
            TextWriter original = Console.Out;
            StringWriter consola = new StringWriter();
            Console.SetOut(consola);
            try
            {
                gateway.ActualizarSalidas("NMPRG01");
                gateway.AsignaEmpresa(new object[] { "EMP7" });
            }
            finally
            {
                Console.SetOut(original);
            }
            Assert.Contains("ActualizarSalidas(NMPRG01)", consola.ToString());
            Assert.Contains("AsignaEmpresa([EMP7])", consola.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArregloYGenerarRMT_DevuelvenLaRespuesta()
        {
            KNmChfto gateway = servidor.Conectar();
            object salida;
            gateway.BuscarPathProgramaArreglo(new object[] { "NMPRG01", "NMPRG02" }, "", "A", Servidor.Usuario, out salida);
            Assert.Equal(new object[] { "NMPRG01", "NMPRG02" }, (object[])salida);
            // GenerarRMT returns the length of the array it receives: three elements give 3.
            Assert.Equal(3, gateway.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQLProcesarYProgreso_DevuelvenLaRespuesta()
        {
            KNmChfto gateway = servidor.Conectar();
            object salida;
            string error;
            // Devolver echoes the input, returns its length (1, 2 and 1 here) and sets the error
            // to "".
            Assert.Equal(1, gateway.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])salida);
            Assert.Equal(2, gateway.Procesar(new object[] { "P1", 4 }, out salida, out error));
            Assert.Equal(new object[] { "P1", 4 }, (object[])salida);
            Assert.Equal(1, gateway.Progreso(new object[] { "P1" }, out salida, out error));
            Assert.Equal(new object[] { "P1" }, (object[])salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void ProveedoresDataSnap_DevuelvenLaRespuesta()
        {
            KNmChfto gateway = servidor.Conectar();
            // The stub joins the fixture's providers with commas.
            Assert.Equal("Clientes,Nomina", gateway.AS_GetProviderNames());
            object dueno = "d";
            int errores;
            Assert.Equal("delta", gateway.AS_ApplyUpdates("Clientes", "delta", -1, out errores, ref dueno));
            Assert.Equal(0, errores);
            Assert.Equal("a|b", gateway.AS_DataRequest("Clientes", new object[] { "a", "b" }));
            Assert.Equal("Nomina", gateway.AS_GetParams("Nomina", ref dueno));
            Assert.Equal("fila", gateway.AS_RowRequest("Clientes", "fila", 1, ref dueno));
            object parametros = "";
            // The stub's AS_Execute puts CommandText into OwnerData, so dueno turning into
            // "DELETE" shows the ref value comes back to the caller.
            gateway.AS_Execute("Clientes", "DELETE", ref parametros, ref dueno);
            Assert.Equal("DELETE", dueno);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            KNmChfto gateway = servidor.Conectar();
            gateway.Dispose();
            // After Dispose, any further call is expected to fail as COMException.
            Assert.Throws<COMException>(() => gateway.BuscarFechaServidor());
        }
        #endregion
    }
}
