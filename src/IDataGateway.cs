using System;
using System.Runtime.InteropServices;

namespace KNmChftoBD
{
   /// <summary>
    /// Interface para el componente en Delphi
    /// </summary>
    [ComVisible(true)]
    [Guid("D1597597-FAF9-4076-B132-A316A5F6E15C")]
    public interface IDataGateway
    {
        /// <summary>
        /// Inicializa los valores para realizar la conexión con el appserver.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);

        /// <summary>
        /// Permite el ingreso a la base de datos.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        /// <summary>
        /// Input must be an object array or DBNull. DBNull is sent as a single empty-string
        /// element.
        /// </summary>
        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);  

        int GenerarRMT(object pDataIN);  

        void AsignaEmpresa(object pDataIN);

        /// <summary>
        /// A lost session or timeout leads to one reconnect and a repeat of the call, so the
        /// statement can run twice.
        /// </summary>
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        /// <summary>
        /// A transport failure returns 0 with the text in pStError instead of raising a COM error.
        /// </summary>
        int Procesar(object pDataIn, out object pDataOut, out string pStError);

        int Progreso(object pDataIn, out object pDataOut, out string pStError);
    }
}
