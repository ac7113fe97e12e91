using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;
using Kactus = KNmPrgseWCF.KNmPrgseWCF;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KNmPrgseBD.Tests
{
    // Drives KNmPrgse as the Delphi client does, against the stand-in Kactus server opened on a free loopback port.
    public class KNmPrgseTests : IDisposable
    {
        readonly int port;
        ServiceHost host;
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets a fresh client, port
        /// and host.
        /// </summary>
        readonly KNmPrgse server = new KNmPrgse();
        object outData, owner = "", param;
        string error;
        int count;

        public KNmPrgseTests()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // These provider names are what AS_GetProviderNames must later return as
            // "Empleados,Nomina".
            host = Kactus.Open(port, "Empleados", "Nomina");
            server.Set_Appserver("localhost", port.ToString());
        }

        public void Dispose()
        {
            server.Dispose();
            host.Close();
        }

        /// <summary>
        /// Calls is static, so it holds calls from earlier tests too; back = 1 gives the latest
        /// line and back = 2 the one before it.
        /// </summary>
        static string LastCall(int back = 1) => Kactus.Calls[Kactus.Calls.Count - back];

        void Login() => Assert.Equal(0, server.ProgramLogin(new object[] { "ana" }, out outData, out error));

        void RestartServer()
        {
            host.Close();
            host = Kactus.Open(port, "Empleados", "Nomina");
        }

        [Fact]
        public void ProgramLogin_RefusesEmptyUserAndAcceptsUser()
        {
            Assert.Equal(1, server.ProgramLogin(new object[] { "" }, out outData, out error));
            Assert.Contains("rechazado", error);
            Login();
            Assert.Equal(new object[] { "ana" }, outData);
            // Once the host is closed, login is expected to return 1 rather than throw.
            host.Close();
            Assert.Equal(1, server.ProgramLogin(new object[] { "ana" }, out outData, out error));
        }

        [Fact]
        public void Generic_SendsDataAndDBNullAsOneEmptyString()
        {
            Login();
            Assert.Equal(2, server.Generic(new object[] { "a", 1 }, out outData));
            Assert.Equal(new object[] { "a", 1 }, outData);
            Assert.Equal(1, server.Generic(DBNull.Value, out outData));
            Assert.Equal(new object[] { "" }, outData);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsServerClock()
        {
            Login();
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_ReachesServer()
        {
            Login();
            server.ActualizarSalidas("NM001");
            Assert.Equal("ActualizarSalidas(NM001)", LastCall());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsPrograms()
        {
            Login();
            server.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "p", "U", "ana", out outData);
            Assert.Equal(new object[] { "NM001", "NM002" }, outData);
        }

        [Fact]
        public void GenerarRMT_ReturnsServerAnswer()
        {
            Login();
            Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void AsignaEmpresa_ReachesServer()
        {
            Login();
            server.AsignaEmpresa(new object[] { "E01" });
            Assert.Equal("AsignaEmpresa([E01])", LastCall());
        }

        [Fact]
        public void EjecutarSQL_ReturnsDataAndError()
        {
            Login();
            Assert.Equal(0, server.EjecutarSQL(new object[] { "select 1" }, out outData, out error));
            Assert.Equal(new object[] { "select 1" }, outData);
            Assert.Equal("", error);
        }

        [Fact]
        public void AS_GetRecords_WrapsSingleAndDBNullParamsAndClearsThem()
        {
            Login();
            param = "x";
            Assert.Equal("Empleados,select,x", server.AS_GetRecords("Empleados", -1, out count, 0, "select", ref param, ref owner));
            Assert.Equal(1, count);
            Assert.Equal("", param);
            param = DBNull.Value;
            // A null command and DBNull params each arrive as an empty string, which leaves the
            // two trailing commas.
            Assert.Equal("Empleados,,", server.AS_GetRecords("Empleados", -1, out count, 0, null, ref param, ref owner));
            Assert.Equal("", param);
        }

        [Fact]
        public void MidasReads_ReturnServerAnswers()
        {
            Login();
            Assert.Equal("Empleados", server.AS_GetParams("Empleados", ref owner));
            Assert.Equal("Empleados,Nomina", server.AS_GetProviderNames());
            Assert.Equal("fila", server.AS_RowRequest("Empleados", "fila", 0, ref owner));
            // DBNull data arrives as a single "" element, and joining that array gives "".
            Assert.Equal("", server.AS_DataRequest("Empleados", DBNull.Value));
        }

        [Fact]
        public void MidasWrites_ApplyUpdatesNullIsDBNullAndExecuteReachesServer()
        {
            Login();
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Empleados", "delta", 0, out count, ref owner));
            Assert.Equal(0, count);
            param = "p";
            server.AS_Execute("Empleados", "update", ref param, ref owner);
            // owner is still "", which shows as nothing after the last comma.
            Assert.Equal("AS_Execute(Empleados, update, p, )", LastCall());
        }

        [Fact]
        public void ServerFault_ComesBackAsCOMExceptionWithServerText()
        {
            var ex = Assert.Throws<COMException>(() => server.GenerarRMT(new object[] { 1 }));
            Assert.Contains("Sesion sin ingreso", ex.Message);
        }

        [Fact]
        public void LostSession_AS_GetRecordsLogsInAgainButGenericReportsInactivity()
        {
            Login();
            RestartServer();
            param = "x";
            Assert.Equal("Empleados,select,x", server.AS_GetRecords("Empleados", -1, out count, 0, "select", ref param, ref owner));
            Assert.Equal("ProgramLogin([ana])", LastCall(2));
            RestartServer();
            // After a second restart, Generic must not retry; the test expects a COMException
            // whose message contains the inactivity text.
            var ex = Assert.Throws<COMException>(() => server.Generic(new object[] { 1 }, out outData));
            Assert.Contains("El tiempo de inactividad", ex.Message);
        }

        [Fact]
        public void Dispose_ClosesChannel()
        {
            Login();
            // After Dispose, a call on the same client must fail with COMException rather than
            // reach the server.
            server.Dispose();
            Assert.Throws<COMException>(() => server.Generic(new object[] { 1 }, out outData));
        }
    }
}
