/*
 * Each test logs a gateway in and then restarts the shared host on the same port, so the session
 * the gateway holds is gone. It then checks which calls recover by themselves and what the others
 * return or throw.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmChftoBD.Tests
{
    /// <summary>
    /// El host se cierra y se abre otra vez en el mismo puerto: la sesión del gateway se pierde.
    /// </summary>
    [Collection("Servidor")]
    public class SesionPerdidaTests
    {
        private readonly Servidor servidor;

        public SesionPerdidaTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        /// <summary>
        /// Reiniciar aborts the host, so the gateway keeps a session that no longer exists on the
        /// server side.
        /// </summary>
        private KNmChfto ConectarYPerderSesion(string clave = Servidor.Clave)
        {
            KNmChfto gateway = servidor.Conectar(clave);
            servidor.Reiniciar();
            return gateway;
        }

        #region Llamadas que reconectan
        [Fact]
        public void EjecutarSQL_ReconectaIniciaSesionYRepite()
        {
            KNmChfto gateway = ConectarYPerderSesion();
            object salida;
            string error;
            // The stub rejects every call until ProgramLogin succeeds on the new host. This call
            // can only return 1 with the echoed query if the gateway opened a fresh channel and
            // logged in again before repeating it.
            Assert.Equal(1, gateway.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])salida);
        }

        [Fact]
        public void AS_GetRecords_ReconectaIniciaSesionYRepite()
        {
            KNmChfto gateway = ConectarYPerderSesion();
            object parametros = new object[] { "x" };
            object dueno = "";
            int registros;
            Assert.Equal("SELECT|x", gateway.AS_GetRecords("Clientes", -1, out registros, 0, "SELECT", ref parametros, ref dueno));
        }

        [Fact]
        public void ConInicioDeSesionRechazado_LanzaElMensajeDelInicio()
        {
            // The first login already failed, so logging in again after the restart fails too. The
            // expected text is exactly the pStError that the stub's ProgramLogin returns.
            KNmChfto gateway = ConectarYPerderSesion("mala");
            object salida;
            string error;
            Assert.Equal("Usuario o clave no válidos",
                Assert.Throws<COMException>(() => gateway.Progreso(new object[] { "P1" }, out salida, out error)).Message);
        }

        [Fact]
        public void AS_ApplyUpdates_ReconectaPeroNoReenviaElDelta()
        {
            KNmChfto gateway = ConectarYPerderSesion();
            object dueno = "";
            int errores;
            // The first call fails but leaves the gateway connected again. The identical second
            // call then succeeds, so the caller has to send the delta again itself.
            Assert.Throws<COMException>(() => gateway.AS_ApplyUpdates("Clientes", "delta", -1, out errores, ref dueno));
            Assert.Equal("delta", gateway.AS_ApplyUpdates("Clientes", "delta", -1, out errores, ref dueno));
        }
        #endregion

        #region Llamadas que no reconectan
        [Fact]
        public void ProgramLogin_DevuelveCeroConElMensaje()
        {
            KNmChfto gateway = ConectarYPerderSesion();
            object datos;
            string error;
            // The stub answers a good login with 0 and {usuario}, never with the int 0. Getting 0
            // as datos together with a non-empty message means the reply comes from the gateway,
            // not from the server.
            Assert.Equal(0, gateway.ProgramLogin(new object[] { Servidor.Usuario, Servidor.Clave }, out datos, out error));
            Assert.Equal(0, datos);
            Assert.False(string.IsNullOrEmpty(error));
        }

        [Fact]
        public void Generic_LanzaElMensajeDeInactividad()
        {
            KNmChfto gateway = ConectarYPerderSesion();
            object salida;
            Assert.Contains("El tiempo de inactividad ha sido superado",
                Assert.Throws<COMException>(() => gateway.Generic(new object[] { "x" }, out salida)).Message);
        }

        [Fact]
        public void Procesar_DevuelveCeroConElMensaje()
        {
            KNmChfto gateway = ConectarYPerderSesion();
            object salida;
            string error;
            // The stub's Procesar would return the input length, 1, so a result of 0 with salida 0
            // is again the gateway's own reply.
            Assert.Equal(0, gateway.Procesar(new object[] { "P1" }, out salida, out error));
            Assert.Equal(0, salida);
            Assert.False(string.IsNullOrEmpty(error));
        }

        [Fact]
        public void AS_Execute_LanzaCOMException()
        {
            KNmChfto gateway = ConectarYPerderSesion();
            object parametros = "";
            object dueno = "";
            Assert.Throws<COMException>(() => gateway.AS_Execute("Clientes", "DELETE", ref parametros, ref dueno));
        }
        #endregion
    }
}
