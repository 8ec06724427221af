/*
 * Gives COM callers a client that forwards each IKPeCerec and IAppServer call to the operation of
 * the same name on a WCF channel, and turns failures into COMException. Set_Appserver must run
 * first to build the channel and remember the server and port. ProgramLogin then records its input
 * so that InicializaServer can rebuild the channel and log in again. Several calls catch
 * CommunicationException or TimeoutException, reconnect through InicializaServer and repeat the
 * call once, while the rest only report the fault. COM variants are reshaped into object arrays
 * for the contract, and Dispose releases the channel.
 */
using Midas;
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;

using KactusDiscovery;
using KPeCerecBD.ServiceReference;

namespace KPeCerecBD
{
    /// <summary>
    /// AutoDual makes the class interface dual, so COM clients can bind to its members early or
    /// late; the ProgId is the name they create it by.
    /// </summary>
    [
Guid("02531844-A138-4D3E-9825-DADAFD37CF26"),
ComVisible(true),
ProgId("KPeCerecBD.KPeCerec"),
ClassInterface(ClassInterfaceType.AutoDual)
]
    public class KPeCerec : IKPeCerec, IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy for every remote call. It is null until Set_Appserver runs and is replaced
        /// on each later call, including every reconnect.
        /// </summary>
        private IKPeCerecWCF com;
        /// <summary>
        /// Last login input, kept so InicializaServer can replay ProgramLogin. It is set before the
        /// remote call, so even a failed login replaces it.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Output and error text of the login replayed by InicializaServer, which throws that text
        /// when the replay returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint remembered from Set_Appserver so that a reconnect reaches the same server and
        /// port.
        /// </summary>
        private string g_servidor;
        private string g_puerto;

        /// <summary>
        /// A null result is returned as DBNull.Value, which COM interop marshals as a Null variant.
        /// FaultException derives from CommunicationException, so it is caught first and reported
        /// without reconnecting. Only transport errors and timeouts trigger InicializaServer and
        /// one repeat of the call, and a failure of that repeat escapes as thrown rather than as a
        /// COMException.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object a = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (a == null)
                    return DBNull.Value;
                else return a;

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object a = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (a == null)
                    return DBNull.Value;
                else return a;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object a = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (a == null)
                    return DBNull.Value;
                else return a;
            }
            catch (Exception e)
            {
                // The type name is joined to the message with no separator, for example
                // System.InvalidCastException directly followed by its text.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Text reported after the exception's type name when a method gives up on a timeout or
        /// broken channel instead of retrying.
        /// </summary>
        private string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Normalises the COM arguments first: a null CommandText becomes an empty string, and
        /// Params is always sent as an object array.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";
            object[] _params;
            // An array passes through unchanged and any other value is wrapped, so DBNull becomes
            // [""] and a scalar 5 becomes [5].
            if (Params is object[])
            {
                _params = Params as object[];
            }
            else
            {
                _params = new object[1];
                 _params[0] = Params;
            }
                

            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _params, ref OwnerData);
                // Params goes back to the caller as an empty string, whatever the service wrote
                // into _params.
                Params = "";
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _params, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _params, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// A DBNull Data is sent as the one-element array [""]. Any other value must already be an
        /// object array, and because the cast sits outside the try, a non-array throws
        /// InvalidCastException directly.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] _data;
            if (!(Data is DBNull))
            {
                _data = (object[])Data;
            }
            else
            {
                _data = new object[1];
                _data[0] = "";
            }
                

            try
            {
                return com.AS_DataRequest(ProviderName, _data);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, _data);
            }
            catch (TimeoutException e)
            {
                // Unlike AS_ApplyUpdates and AS_GetRecords, a timeout here is not retried but
                // reported with the type name and MensajeInactividad.
                throw new COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Follows the same policy as AS_DataRequest, as do AS_GetParams and AS_RowRequest: a
        /// broken channel is rebuilt and the call repeated once, while a timeout is only reported.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
			catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
				throw new COMException(e.GetType().FullName + MensajeInactividad);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + MensajeInactividad);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}


		public object AS_RowRequest(string ProviderName,
		  object Row, int RequestType, ref object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + MensajeInactividad);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}
        /// <summary>
        /// This is the one IAppServer call that never reconnects: every failure, including a broken
        /// channel, becomes a COMException. Params and OwnerData pass through by ref without
        /// reshaping.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            

            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Rebuilds the channel from the remembered server and port and replays the last login, so
        /// Set_Appserver and ProgramLogin must have run before. ProgramLogin turns transport errors
        /// and timeouts into a return of 1, so an unreachable server surfaces here as a
        /// COMException carrying that error text.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(g_servidor, g_puerto);
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        /// <summary>
        /// Stores the endpoint for later reconnects and replaces com with a new channel built by
        /// ServiceWrapper.
        /// </summary>
        public void Set_Appserver(string servidor, string puerto)
        {
            g_servidor = servidor;
            g_puerto = puerto;
            com = new ServiceWrapper<IKPeCerecWCF>(servidor, puerto).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Keeps the input for InicializaServer, then casts it to object[] for the contract; a
        /// non-array input ends in the general handler. Transport errors and timeouts do not throw
        /// but return 1, with the exception message in p_txtError and a boxed 0 in p_data_out.
        /// Service faults and other errors become a COMException.
        /// </summary>
        public int ProgramLogin(object p_data_in,
                            out object p_data_out,
                            out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] temp;
                int result = com.ProgramLogin((object[])p_data_in, out temp, out p_txtError);

                p_data_out = temp;
                return result;
               
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }


        /// <summary>
        /// A DBNull input is sent as [""]; otherwise the cast to object[] runs outside the try, so
        /// a wrong type escapes as InvalidCastException. No failure reconnects here, and transport
        /// errors and timeouts both report MensajeInactividad.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {

            object[] _pDataIN;

            if (pDataIN is DBNull)
            {
                _pDataIN = new object[1];
                _pDataIN[0] = "";
            }
            else
                _pDataIN = (object[])pDataIN;

            try
            {
                object[] temp;
                int result = com.Generic(_pDataIN, out temp);
                pDataOUT = temp;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// Here, and through AsignaEmpresa, the handlers join the type name and text with two
        /// spaces, and none of them reconnects.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The cast happens inside the try, so a non-array argument is reported as a COMException
        /// naming InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] _pArrPrograma = (object[])pArrPrograma;
                object[] temp;
                com.BuscarPathProgramaArreglo(_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out temp);
                pDataOUT = temp;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                return com.GenerarRMT(_pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                com.AsignaEmpresa(_pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Outside the IAppServer methods, this is the only call that reconnects and repeats on
        /// both transport errors and timeouts. The retry casts pDataIN again, and pDataOUT and
        /// pStError come from whichever attempt succeeds.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] _pDataIN = (object[]) pDataIN;
                object[] temp;
                int result = com.EjecutarSQL(_pDataIN, out temp, out pStError);
                pDataOUT = temp;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] _pDataIN = (object[])pDataIN;
                object[] temp;
                int result = com.EjecutarSQL(_pDataIN, out temp, out pStError);
                pDataOUT = temp;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] _pDataIN = (object[])pDataIN;
                object[] temp;
                int result = com.EjecutarSQL(_pDataIN, out temp, out pStError);
                pDataOUT = temp;
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Close on a faulted channel throws, so a faulted channel is aborted and any other is
        /// closed. If no channel exists yet, nothing happens.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
        }
    }
}
