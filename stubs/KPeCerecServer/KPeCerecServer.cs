// Stand-in for the Kactus application server (which can't be had here): it answers each call
// of the contract IKPeCerecWCF from that call's own input, so that KPeCerec can be run and tested.
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.Threading;
using KPeCerecBD.ServiceReference;

namespace KPeCerecServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KPeCerecServicio : IKPeCerecWCF
    {
        // Datos de los proveedores: uno para todo el proceso, sobrevive a sesiones y a un host reabierto
        private static readonly ConcurrentDictionary<string, object> proveedores = new ConcurrentDictionary<string, object>();
        private string usuario;
        private object empresa;

        public static ServiceHost AbrirHost(int puerto)
        {
            var host = new ServiceHost(typeof(KPeCerecServicio));
            host.AddServiceEndpoint(typeof(IKPeCerecWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/IKPeCerecWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8523;
            AbrirHost(puerto);
            Console.WriteLine("Servidor Kactus (stand-in) escuchando en net.tcp://localhost:" + puerto + "/IKPeCerecWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        private void Registrar(string operacion, object argumento)
        {
            var items = argumento as object[];
            Console.WriteLine(operacion + " " + (items != null ? string.Join(",", items) : argumento));
            if (usuario == null && operacion != "ProgramLogin")
                throw new FaultException("Sesión no iniciada");
        }

        private static object Primero(object[] datos)
        {
            return datos != null && datos.Length > 0 ? datos[0] : null;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", pDataIN);
            string user = Convert.ToString(Primero(pDataIN));
            if (user == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario requerido";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
            empresa = Primero(pDataIN);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = new object[pDataIN.Length + 1];
            pDataOUT[0] = empresa;
            pDataIN.CopyTo(pDataOUT, 1);
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor", null);
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = Array.ConvertAll(pArrPrograma, programa => (object)(programa + ".exe"));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", pDataIN);
            string sql = Convert.ToString(Primero(pDataIN));
            if (sql == "")
            {
                pDataOUT = new object[0];
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pDataOUT = new object[] { sql };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName);
            proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName);
            proveedores[ProviderName] = CommandText;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName);
            object datos;
            if (!proveedores.TryGetValue(ProviderName, out datos))
                throw new FaultException("Proveedor no encontrado: " + ProviderName);
            RecsOut = 1;
            return datos;
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames", null);
            return string.Join(",", proveedores.Keys);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName);
            return Primero(Data);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName);
            return Row;
        }
    }
}
