/*
 * COM-visible contract that KNmPrgse implements and that COM clients see: connection setup, login,
 * generic calls, server date, program paths and SQL execution, each forwarded to a remote service.
 */
namespace KNmPrgseBD
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("C6E16C1F-C479-4002-9D3A-F421AA6A3DFD"), ComVisible(true)]
    public interface IKNmPrgse
    {
        /// <summary>
        /// Has to run before any other member, because the two values are used to build the channel
        /// that every other call uses.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
