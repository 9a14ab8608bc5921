/*
 * Checks how the gateway converts arguments before sending them and how server faults reach the
 * caller. It runs against the substitute server that the "Servidor" collection fixture shares, and
 * reads the server's echo to see what was actually sent.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmChftoBD.Tests
{
    /// <summary>
    /// Reglas de los argumentos y de los errores que el gateway convierte.
    /// </summary>
    [Collection("Servidor")]
    public class ReglasTests
    {
        private readonly Servidor servidor;

        public ReglasTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        #region Argumentos
        [Fact]
        public void GenericYAS_DataRequest_EnvianDBNullComoCadenaVacia()
        {
            KNmChfto gateway = servidor.Conectar();
            object salida;
            // The stub's Generic echoes its input and returns its length, so 1 and {""} mean
            // DBNull.Value went out as a one-element array holding an empty string.
            Assert.Equal(1, gateway.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, (object[])salida);
            Assert.Equal("", gateway.AS_DataRequest("Clientes", DBNull.Value));
        }

        [Fact]
        public void AS_GetRecords_EnvuelveParamsYLoVacia()
        {
            KNmChfto gateway = servidor.Conectar();
            object parametros = DBNull.Value;
            object dueno = "";
            int registros;
            // The stub joins "SELECT" with that one empty element, giving "SELECT|", and sets
            // RecsOut to Params.Length, which is 1. Afterwards parametros must come back as ""
            // rather than as the echoed array.
            Assert.Equal("SELECT|", gateway.AS_GetRecords("Clientes", -1, out registros, 0, "SELECT", ref parametros, ref dueno));
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);
            parametros = 5;
            Assert.Equal("SELECT|5", gateway.AS_GetRecords("Clientes", -1, out registros, 0, "SELECT", ref parametros, ref dueno));
            Assert.Equal("", parametros);
        }

        [Fact]
        public void ProgramLogin_CargaQueNoEsArreglo_LanzaCOMException()
        {
            KNmChfto gateway = new KNmChfto();
            gateway.Set_Appserver("localhost:" + servidor.Puerto, "KNmChftoWCF");
            object datos;
            string error;
            // A bare string where an object array is expected must fail as COMException.
            Assert.Throws<COMException>(() => gateway.ProgramLogin("ana", out datos, out error));
        }
        #endregion

        #region Fallas del servidor
        [Fact]
        public void FallaDelServidor_LlegaComoCOMExceptionConSuTexto()
        {
            // Conectar ignores the login result, so with a wrong key the session stays closed and
            // the stub's Registrar raises "Sesión no iniciada". "Ventas" is not one of the
            // fixture's providers, so RegistrarProveedor fails after the session check passes.
            KNmChfto gateway = servidor.Conectar("mala");
            Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => gateway.BuscarFechaServidor()).Message);
            gateway = servidor.Conectar();
            object dueno = "";
            Assert.Equal("Proveedor desconocido: Ventas",
                Assert.Throws<COMException>(() => gateway.AS_GetParams("Ventas", ref dueno)).Message);
        }
        #endregion
    }
}
