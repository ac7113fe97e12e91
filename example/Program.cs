// Does the Delphi Midas client's part: Example.exe HOST PORT USER [DATA...]
using KNmPrgseBD;
using System;
using System.Linq;
using System.Runtime.InteropServices;

class Program
{
    /// <summary>
    /// Runs one server call and prints its answer, writing an object[] answer in brackets; for
    /// example {"a", 1} prints "[a, 1]". A COMException is printed as a "failed" line instead of
    /// ending the program, so the calls after it still run.
    /// </summary>
    static void Show(string operation, Func<object> call)
    {
        try
        {
            var answer = call();
            var items = answer as object[];
            Console.WriteLine(operation + ": " + (items == null ? answer : "[" + string.Join(", ", items) + "]"));
        }
        catch (COMException ex)
        {
            Console.WriteLine(operation + " failed: " + ex.Message);
        }
    }

    static void Main(string[] args)
    {
        // Everything after HOST, PORT and USER becomes the data array, and the same values joined
        // by commas become the text argument; for example "Example.exe h 9000 ana a b" gives data
        // ["a", "b"] and text "a,b".
        object[] data = args.Skip(3).ToArray<object>();
        string text = string.Join(",", data);
        object outData, owner = "", param;
        string error;
        int count;
        using (var server = new KNmPrgse())
        {
            server.Set_Appserver(args[0], args[1]);
            // The other calls run only when login does not return 1; on 1, the error text is
            // printed and the program stops.
            if (server.ProgramLogin(new object[] { args[2] }, out outData, out error) == 1)
            {
                Console.WriteLine("Login refused: " + error);
                return;
            }
            Console.WriteLine("Login: " + string.Join(", ", (object[])outData));
            // The lambdas share the outer outData, so each call overwrites it and returns its own
            // out value.
            Show("Generic", () => { server.Generic(data, out outData); return outData; });
            Show("BuscarFechaServidor", () => server.BuscarFechaServidor());
            Show("ActualizarSalidas", () => { server.ActualizarSalidas(text); return "done"; });
            Show("BuscarPathProgramaArreglo", () => { server.BuscarPathProgramaArreglo(data, text, "U", args[2], out outData); return outData; });
            Show("GenerarRMT", () => server.GenerarRMT(data));
            Show("AsignaEmpresa", () => { server.AsignaEmpresa(data); return "done"; });
            Show("EjecutarSQL", () => { server.EjecutarSQL(data, out outData, out error); return outData; });
            Show("AS_GetProviderNames", () => server.AS_GetProviderNames());
            Show("AS_GetParams", () => server.AS_GetParams(text, ref owner));
            // param is passed by ref and the call can replace it, so it is set again just before
            // the call.
            Show("AS_GetRecords", () => { param = data; return server.AS_GetRecords("Provider", -1, out count, 0, text, ref param, ref owner); });
            Show("AS_DataRequest", () => server.AS_DataRequest("Provider", data));
            Show("AS_RowRequest", () => server.AS_RowRequest("Provider", text, 0, ref owner));
            Show("AS_ApplyUpdates", () => server.AS_ApplyUpdates("Provider", text, 0, out count, ref owner));
            // param is reset to text because AS_GetRecords may have changed it.
            Show("AS_Execute", () => { param = text; server.AS_Execute("Provider", text, ref param, ref owner); return "done"; });
        }
    }
}
