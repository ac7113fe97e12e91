// Stand-in for the Kactus application server, a host program that is not here: it serves the contract
// of Reference.cs over net.tcp, prints and records each call, and answers from what it received.
using KNmPrgseBD.ServiceReference;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace KNmPrgseWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmPrgseWCF : IBridgeServiceContract
    {
        public static readonly List<string> Calls = new List<string>();
        static string[] providers = new string[0];
        bool loggedIn;

        public static ServiceHost Open(int port, params string[] providerNames)
        {
            providers = providerNames;
            var host = new ServiceHost(typeof(KNmPrgseWCF));
            host.AddServiceEndpoint(typeof(IBridgeServiceContract), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Open(int.Parse(args[0]), args.Skip(1).ToArray());
            Console.WriteLine("Kactus stand-in listening on net.tcp://localhost:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        static string Show(object value)
        {
            var items = value as object[];
            return items == null ? Convert.ToString(value) : "[" + string.Join(", ", items.Select(Show)) + "]";
        }

        void Record(string operation, params object[] args)
        {
            string line = operation + "(" + string.Join(", ", args.Select(Show)) + ")";
            Console.WriteLine(line);
            lock (Calls) Calls.Add(line);
            if (!loggedIn && operation != "ProgramLogin")
                throw new FaultException("Sesion sin ingreso: llame ProgramLogin primero");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Record("ProgramLogin", (object)pDataIN);
            string user = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            pDataOUT = new object[] { user };
            pStError = user == "" ? "Usuario vacio: ingreso rechazado" : "";
            loggedIn = user != "";
            return loggedIn ? 0 : 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Record("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Record("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Record("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Record("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Record("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg) { Record("ActualizarSalidas", pStCodProg); }

        public void AsignaEmpresa(object[] pDataIN) { Record("AsignaEmpresa", (object)pDataIN); }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Record("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Record("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return string.Join(",", new object[] { ProviderName, CommandText }.Concat(Params));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Record("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Record("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Record("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public object AS_GetProviderNames()
        {
            Record("AS_GetProviderNames");
            return string.Join(",", providers);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Record("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }
    }
}
