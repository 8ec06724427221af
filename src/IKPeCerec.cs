/*
 * Declares the COM-visible interface, identified by its fixed Guid, that KPeCerec implements and
 * whose members each map onto the WCF operation of the same name.
 */
using System;
using System.Runtime.InteropServices;

namespace KPeCerecBD
{
    [
    Guid("0AD91C6A-1533-460D-96AD-C1EAD15B829D"),
    ComVisible(true)
    ]
    public interface IKPeCerec
    {
        void Set_Appserver(string servidor, string puerto);
        /// <summary>
        /// Returns 1 on a transport failure or timeout, with the reason in p_txtError, instead of
        /// throwing.
        /// </summary>
        int ProgramLogin(
            object p_data_in,
            out object p_data_out,
            out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
