/*
 * Adapts COM callers to a WCF service: each public method forwards its arguments to the
 * IBridgeServiceContract channel and turns service errors into COMException. Set_Appserver must
 * run first to build the channel, and ProgramLogin then records its input so the session can be
 * replayed later. When some methods fail with a CommunicationException or a TimeoutException,
 * InicializaServer rebuilds the channel from the stored Set_Appserver values, repeats the login
 * and retries the call once. Other methods report those failures with the exception type name and
 * the inactivity notice in Message. Dispose closes or aborts whichever channel is current.
 */
using Midas;
using KNmPrgseBD.ServiceReference;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KNmPrgseBD
{
    /// <summary>
    /// AutoDual generates a dual COM interface from the public members, so clients that create the
    /// object through the ProgId see the IAppServer methods as well as those of IKNmPrgse.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("5C2250D2-E449-4F88-8916-AA01FF3D96E1")]
    [ProgId("KNmPrgseBD.KNmPrgse")]
    public class KNmPrgse: IKNmPrgse, IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs. A call made before that raises NullReferenceException
        /// inside the try, and the general catch clause rethrows it as a COMException.
        /// </summary>
        IBridgeServiceContract channel;
        /// <summary>
        /// Spanish notice that the inactivity time was exceeded and the user should log in again.
        /// It is appended after the exception type name when a timeout or lost connection is not
        /// retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Last login input, kept so InicializaServer can replay ProgramLogin after a reconnection.
        /// g_data_out and g_Txterror only receive the outputs of that replay.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;

        /// <summary>
        /// Connection values from the last Set_Appserver call, reused whenever the channel is
        /// rebuilt.
        /// </summary>
        string g_valueA;
        string g_valueB;
        public KNmPrgse() { }
        /// <summary>
        /// Rebuilds the channel and repeats the login with the stored data. ProgramLogin returns 1
        /// when the connection fails or times out, and a result of 1 here becomes a COMException
        /// carrying its error text. Relies on Set_Appserver and ProgramLogin having already run.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its catch must stay first.
            // Otherwise a fault reported by the service would trigger a reconnect and a repeated
            // update instead of surfacing its message.
            try
            {
                object oRespuesta = channel.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (oRespuesta == null)
                {
                    // A null result is returned as DBNull.Value, which COM interop passes to the
                    // caller as a Null variant rather than an Empty one.
                    return System.DBNull.Value;
                }

                return oRespuesta;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The retry runs inside the catch, so if the repeated call fails too, its
                // exception leaves the method unchanged. Sibling catch clauses, including the
                // final Exception one, never see exceptions thrown from another catch.
                InicializaServer();
                object oRespuesta = channel.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (oRespuesta == null)
                {
                    return System.DBNull.Value;
                }

                return oRespuesta;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object oRespuesta = channel.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (oRespuesta == null)
                {
                    return System.DBNull.Value;
                }

                return oRespuesta;
            }
            catch (Exception ex)
            {
                // The type name and message are joined with no separator, so the message text
                // follows directly after, e.g., System.InvalidCastException.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // COM callers may pass Null for the command text and the parameters; both are
            // normalised to an empty string before the call.
            if (CommandText == null)
                CommandText = "";

            if (Params == System.DBNull.Value)
                Params = "";

            object[] aoParams;

            // The service takes an array, so an incoming array is passed as is and anything else
            // is wrapped. For example, Params = 5 gives {5}, and a Null Params becomes "" and then
            // {""}.
            if (Params is object[] && Params != System.DBNull.Value)
                aoParams = (object[])Params;
            else
            {
                aoParams = new object[1];
                aoParams[0] = Params;
            }

            try
            {
                object oRespuesta = channel.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aoParams, ref OwnerData);
                // The caller's Params always comes back as an empty string, whatever the service
                // wrote into aoParams.
                Params = "";
                return oRespuesta;
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Same single reconnect-and-retry as AS_ApplyUpdates, applied here to both lost
                // connections and timeouts.
                InicializaServer();
                object oRespuesta = channel.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aoParams, ref OwnerData);
                Params = "";
                return oRespuesta;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object oRespuesta = channel.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aoParams, ref OwnerData);
                Params = "";
                return oRespuesta;
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] aoData;

            // Any non-Null Data must be an object array. This cast runs before the try, so an
            // InvalidCastException reaches the caller unwrapped. Null becomes {""}.
            if (Data != System.DBNull.Value)
                aoData = (object[])Data;
            else
            {
                aoData = new object[1];
                aoData[0] = "";
            }
            try
            {
                return channel.AS_DataRequest(ProviderName, aoData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Lost connections get one reconnect and retry, while timeouts below are reported
                // without retrying. The same split holds for AS_GetProviderNames, AS_GetParams and
                // AS_RowRequest.
                InicializaServer();
                return channel.AS_DataRequest(ProviderName, aoData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetProviderNames()
        {
            try
            {
                return channel.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return channel.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return channel.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return channel.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return channel.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return channel.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Unlike the other AS_ methods, this one does not retry a lost connection; the message is
        /// passed straight through in a COMException.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                channel.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            object[] atemp_ret;
            int i_ret;

            try
            {
                // Stored before the call so that InicializaServer can repeat this exact login
                // later, even if this attempt fails.
                g_data_in = p_data_in;

                // The cast to object[] is inside the try, so a non-array input ends as a
                // COMException from the general catch, carrying only the message.
                i_ret = channel.ProgramLogin((object[])p_data_in, out atemp_ret, out p_txtError);
                p_data_out = atemp_ret;
                return i_ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Connection and timeout failures are not thrown. The method returns 1 with
                // p_data_out set to a boxed 0 and the failure text, and InicializaServer checks
                // for exactly that 1.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] atemp_data;

            // Null input is sent as {""}. Any other value must be an object array, and a failed
            // cast here happens outside the try, so it is not wrapped.
            if (pDataIN is System.DBNull)
            {
                atemp_data = new object[1];
                atemp_data[0] = "";
            }
            else
                atemp_data = (object[])pDataIN;

            try
            {
                object[] lpdata_out;
                int lreturn = channel.Generic(atemp_data, out lpdata_out);
                pDataOUT = lpdata_out;
                return lreturn;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // This method does not retry: both connection and timeout failures produce the
                // type name followed by the inactivity notice.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return channel.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // From here on, the type name and the message are separated by two spaces.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                channel.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] _pDataOUT;
                // pArrPrograma must be an object array; a failed cast is caught by the general
                // clause and reported with its type name.
                channel.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out _pDataOUT);
                pDataOUT = _pDataOUT;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // GenerarRMT and AsignaEmpresa follow the same pattern: the input is cast to
                // object[] inside the try, and no failure is retried.
                return channel.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                channel.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] _pDataOUT;
                int retorno = channel.EjecutarSQL((object[])pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return retorno;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Both lost connections and timeouts reconnect and run the SQL once more; pDataOUT
                // and pStError then come from the repeated call.
                InicializaServer();

                object[] _pDataOUT;
                int retorno = channel.EjecutarSQL((object[])pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                object[] _pDataOUT;
                int retorno = channel.EjecutarSQL((object[])pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return retorno;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;

            // The values are stored first so InicializaServer can rebuild the channel from them,
            // then the channel is replaced with a new one from ServiceWrapper. Dispose acts only
            // on the current channel.
            channel = new ServiceWrapper<IBridgeServiceContract>(valueA, valueB).Channel;
        }

        void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        public void Dispose()
        {
            if (channel != null)
            {
                // A faulted WCF channel throws if Close is called on it, so it is aborted instead;
                // a channel in any other state is closed normally.
                if (((IClientChannel)channel).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)channel).Abort();

                }
                else
                {
                    ((IClientChannel)channel).Close();

                }
            }

        }
    }
}
