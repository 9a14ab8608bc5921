/*
 * Exposes a WCF service to COM clients through the IDataGateway and IAppServer interfaces,
 * forwarding each call to a session channel of the IKNmChftoWCF contract. Before forwarding, it
 * turns COM variants such as DBNull or single values into the object arrays the contract expects.
 * Set_Appserver must run first, because it stores its two arguments and builds the channel.
 * ProgramLogin records its input so that InicializaServer can rebuild the channel and log in
 * again. Some methods answer a communication failure by reconnecting and retrying once, some
 * return an error code, and the rest only report it, so any failure reaches the caller as a
 * COMException or as a code.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;
using KactusDiscovery;
using KNmChftoBD.ServiceReference;

namespace KNmChftoBD 
{
    /// <summary>
    /// AutoDual generates a class interface that supports both early and late binding, so every
    /// public member of the class can be reached from COM, not only those of IDataGateway. The
    /// ProgId is the name COM clients use to create it.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("E2813450-0C35-4B16-8E81-16ED5645B147")]
    [ProgId("KNmChftoBD.KNmChfto")]
    public class KNmChfto : IDataGateway, IAppServer, IDisposable
    {
        /// <summary>
        /// Holds a null reference until Set_Appserver runs. It is replaced on every reconnect, and
        /// the channel it held before is aborted.
        /// </summary>
        private IKNmChftoWCF com;
        /// <summary>
        /// Keeps the input of the most recent ProgramLogin call, even one that failed, so
        /// InicializaServer can send the same login again after a reconnect.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of the re-login run by InicializaServer. When that output is an int
        /// rather than an array, the login hit a transport failure.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Holds the error text of the latest re-login, which becomes the COMException message when
        /// that login fails.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Together with g_valueB, this holds the last arguments given to Set_Appserver, which
        /// InicializaServer passes to it again on every reconnect.
        /// </summary>
        private string g_valueA;
        private string g_valueB;
        /// <summary>
        /// The channel stays null here. Calls made before Set_Appserver get a
        /// NullReferenceException, which the general handlers turn into a COMException.
        /// </summary>
        public KNmChfto()
        {
        }
        /// <summary>
        /// Rebuilds the channel and then repeats the last login. The contract requires a session,
        /// so a new channel starts logged out until this login succeeds. Login code 1 is the
        /// failure the client sees. A transport failure during this login makes ProgramLogin return
        /// 0 with the integer 0 as its data, and it is reported the same way.
        /// </summary>
        private void InicializaServer()
        {
            // Aborts the current channel, which is usually the failed one, and builds a fresh one
            // from the stored values.
            Set_Appserver(g_valueA, g_valueB);
            //Logueando a servidor
            if ( ProgramLogin( g_data_in, out g_data_out, out g_Txterror  ) == 1 || g_data_out is int)
                throw new COMException(g_Txterror);        
        }
        #region IAppServer Members
        #region
        /// <summary>
        /// A transport error or timeout leads to one reconnect, but the updates are not sent again,
        /// because the service may already have applied them. The failure reaches COM as a
        /// COMException.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object _result = com.AS_ApplyUpdates( ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull, so the COM caller receives a Null variant rather
                // than an empty one.
                if (_result == null) return DBNull.Value;
                return _result;
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // If the reconnect itself fails, the COMException it throws replaces this one, and
                // the original transport message is lost.
                InicializaServer();
                throw new COMException(ex.Message);
            }
             catch (System.TimeoutException ex)
            {
                InicializaServer();
                // The type name and the fixed text are joined with no separator, giving for
                // example "System.TimeoutExceptionEl tiempo de inactividad...".
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }
        #endregion
        #region
        /// <summary>
        /// This fixed text follows the exception type name for timeouts, and in some methods for
        /// communication failures too. The IAppServer methods and Generic add no separator, while
        /// the other methods put two spaces between them.
        /// </summary>
        private readonly string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is replaced with an empty string, so the service always receives
            // a string.
            if (CommandText == null) CommandText = "";
            // A DBNull Params becomes an empty string, and the code below wraps it, so the service
            // receives { "" }.
            if (Params is DBNull) Params = "";
            Object[] _args;
            // An array variant is passed on as it is. Any other value is wrapped in a one-element
            // array, so 5 becomes { 5 } and null becomes { null }.
            if (Params is Object[] && !(Params is DBNull))
                _args = (Object[])Params;
            else
            {
                _args = new Object[1];
                _args[0] = Params;
            }
            try
            {
                // The service may change _args through ref, but those changes never reach the
                // caller, because Params is overwritten below.
                Object _result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _args, ref OwnerData);
                // After a successful call the caller's Params is always the empty string, never
                // the parameters sent back by the service.
                Params = "";
                return _result;
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and sends the same request once more. This retry is outside the try,
                // so a second failure leaves the method as a plain .NET exception, not wrapped
                // here.
                InicializaServer();
                Object _result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _args, ref OwnerData);
                Params = "";
                return _result;
            }
            catch (System.TimeoutException)
            {
                // Unlike most methods, this one also retries after a timeout, with the same single
                // attempt and the same unwrapped second failure.
                InicializaServer();
                Object _result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _args, ref OwnerData);
                Params = "";
                return _result;
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }
        #endregion
        #region
        public object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] _args;
            // Any value other than DBNull is cast straight to an array. The cast runs before the
            // try, so a non-array value throws InvalidCastException without being turned into a
            // COMException here.
            if (!(Data is DBNull))
                _args = (Object[])Data;
            else
            {
                _args = new Object[1];
                // DBNull is sent as the one-element array { "" }.
                _args[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, _args);
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                // A communication failure leads to one reconnect and a retry outside the try. A
                // timeout, handled below, is only reported.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, _args);
            }
            catch (System.TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }
        #endregion
        #region
        /// <summary>
        /// A communication failure triggers one reconnect and retry, while a timeout is only
        /// reported with the fixed inactivity text.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }
        #endregion
        #region
        /// <summary>
        /// OwnerData is passed by ref to the first call and, on a communication failure, to the
        /// single retry after the reconnect.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }
        #endregion
        #region
        /// <summary>
        /// Same error handling as AS_GetParams: one reconnect and retry on a communication failure,
        /// a report on a timeout.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }
        #endregion
        #region
        /// <summary>
        /// This method never reconnects. A communication failure is reported with the transport
        /// message alone, so the next call still uses the same channel.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.Message); }
            catch (System.TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }
        #endregion
        #endregion
        #region
        /// <summary>
        /// The input is stored before the call, so even a failed login becomes the one
        /// InicializaServer repeats. A non-array input fails the cast inside the try and surfaces
        /// as a COMException holding only the message.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError )
        {
            try
            {
                g_data_in = p_data_in;
                object[] args = (object[])p_data_in;
                object[] datos;
                int d = com.ProgramLogin(args, out datos, out p_txtError );
                p_data_out = datos;
                return d;             
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) 
            {
                // Transport failures are not thrown. The method returns 0 and sets the output to
                // the integer 0 rather than an array, which is how InicializaServer tells such a
                // failure apart from an answer from the service.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex) { throw new COMException(ex.Message); }
        }
        #endregion
        #region
        /// <summary>
        /// DBNull becomes { "" }, and any other value is cast to an array outside the try, so a
        /// non-array value raises an unwrapped InvalidCastException.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] _args;
            if (pDataIN is DBNull)
            {
                _args = new Object[1];
                _args[0] = "";
            }
            else
                _args = (Object[])pDataIN;
            try
            {
                object[] datos;
                int d = com.Generic(_args, out datos);
                pDataOUT = datos;
                return d;
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (System.TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }
        #endregion
        #region
        /// <summary>
        /// From here on, the messages put two spaces between the type name and the text. No method
        /// from this one on reconnects after a failure.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
        #endregion
        #region
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
        #endregion
        #region
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDataOUT2;
                // The cast runs inside the try, so a non-array pArrPrograma surfaces as a
                // COMException holding the InvalidCastException type name and message.
                com.BuscarPathProgramaArreglo((Object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUT2);
                pDataOUT = pDataOUT2;
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
        #endregion
        #region
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((Object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
        #endregion
        #region
        public void Set_Appserver( string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // Abort discards the old channel without contacting the service. Close could throw on
            // a faulted channel and would leave the new channel unbuilt.
            if (com != null)
                ((IClientChannel)com).Abort();
            // The new channel carries a new session that is not logged in, so ProgramLogin must
            // follow before any other service call.
            com = new ServiceWrapper<IKNmChftoWCF>(valueA, valueB).Channel;
        }
        #endregion        
        #region
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((Object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
        #endregion
        #region
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                // The cast is inside the try. On a communication failure or a timeout the request
                // is sent once more after a reconnect, and a second failure leaves the method
                // unwrapped.
                Object[] _args = (Object[])pDataIN;
                object[] pDataOUTa;
                int d = com.EjecutarSQL(_args, out pDataOUTa, out pStError);
                pDataOUT = pDataOUTa;
                return d;
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                // If the re-login fails, InicializaServer throws a COMException carrying the login
                // error text, and the query is not sent again.
                InicializaServer();
                Object[] _args = (Object[])pDataIN;
                object[] pDataOUTa;
                int d = com.EjecutarSQL(_args, out pDataOUTa, out pStError);
                pDataOUT = pDataOUTa;
                return d;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                Object[] _args = (Object[])pDataIN;
                object[] pDataOUTa;
                int d = com.EjecutarSQL(_args, out pDataOUTa, out pStError);
                pDataOUT = pDataOUTa;
                return d;
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
        #endregion
        #region
        /// <summary>
        /// Reports transport failures the way ProgramLogin does: it returns 0, sets the output to
        /// the integer 0 and gives the message in pStError, with no reconnect.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                Object[] _argsIn = (Object[])pDataIn;
                Object[] _argsOut;
                int resultado = com.Procesar(_argsIn, out _argsOut, out pStError);
                pDataOut = _argsOut;
                return resultado;
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { pDataOut = 0; pStError = ex.Message; return 0; }
            catch (System.TimeoutException ex) { pDataOut = 0; pStError = ex.Message; return 0; }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
        #endregion
        #region
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                // Error handling matches EjecutarSQL: one reconnect and retry on a communication
                // failure or a timeout, and a second failure is not wrapped.
                Object[] _args = (Object[])pDataIn;
                object[] pDataOUTa;
                int d = com.Progreso(_args, out pDataOUTa, out pStError);
                pDataOut = pDataOUTa;
                return d;
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                Object[] _args = (Object[])pDataIn;
                object[] pDataOUTa;
                int d = com.Progreso(_args, out pDataOUTa, out pStError);
                pDataOut = pDataOUTa;
                return d;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                Object[] _args = (Object[])pDataIn;
                object[] pDataOUTa;
                int d = com.Progreso(_args, out pDataOUTa, out pStError);
                pDataOut = pDataOUTa;
                return d;
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
        #endregion
        #region
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #region
        /// <summary>
        /// A faulted channel cannot close cleanly, so it is aborted. Close on a healthy channel can
        /// still throw if the service cannot be reached; the channel is then aborted and the
        /// exception goes on.
        /// </summary>
        public void Dispose()
        {
            // Disposing before Set_Appserver does nothing, because the channel is still null.
            if (com != null) 
                       
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    try
                    {
                        ((IClientChannel)com).Close();
                    }
                    catch (Exception)
                    {
                        ((IClientChannel)com).Abort();
                        // A bare throw keeps the original stack trace of the failed Close.
                        throw;
                    }
        }
        #endregion     
        #endregion
    } // KNmChfto
}
