/*
 * Runs KPeCerec through xUnit against an in-process KPeCerecServicio host, checking that each call
 * reaches the server and that its answers, faults and dropped connections come back to the caller
 * as expected. Each test instance picks a free loopback port, opens the host there and points
 * KPeCerec at it in the constructor, and Dispose releases KPeCerec and aborts the host.
 * ReabrirHost and host.Abort simulate a server that drops mid-test, and the Login helpers open the
 * session the server demands before any call other than ProgramLogin.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KPeCerecBD;
using KPeCerecServer;
using Xunit;

/// <summary>
/// xUnit builds a fresh instance for every test, so each test gets its own port, host and KPeCerec,
/// and Dispose tears them down after it.
/// </summary>
public class KPeCerecTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body, so the port and the KPeCerec object are
    /// ready when the constructor opens the host and connects.
    /// </summary>
    private readonly int puerto = PuertoLibre();
    private ServiceHost host;
    private readonly KPeCerec kpecerec = new KPeCerec();

    public KPeCerecTests()
    {
        host = KPeCerecServicio.AbrirHost(puerto);
        kpecerec.Set_Appserver("localhost", puerto.ToString());
    }

    public void Dispose()
    {
        kpecerec.Dispose();
        // Abort shuts the host down at once without waiting for open sessions to finish.
        host.Abort();
    }

    private static int PuertoLibre()
    {
        // Binding to port 0 makes the operating system choose an unused port, and reading it back
        // then stopping the listener leaves that number for the host to claim.
        var escucha = new TcpListener(IPAddress.Loopback, 0);
        escucha.Start();
        int libre = ((IPEndPoint)escucha.LocalEndpoint).Port;
        escucha.Stop();
        return libre;
    }

    private int Login(string usuario, out object datos, out string error)
    {
        return kpecerec.ProgramLogin(new object[] { usuario, "clave" }, out datos, out error);
    }

    private void Login()
    {
        object datos;
        string error;
        // Any test that calls this fails here if the server refuses the session, before its own
        // assertions run.
        Assert.Equal(0, Login("ADMIN", out datos, out error));
    }

    [Fact]
    public void ProgramLogin_DevuelveUsuarioOErrorDelServidor()
    {
        object datos;
        string error;
        // With an empty user the server answers 1 and "Usuario requerido", and the test expects
        // KPeCerec to pass both the code and the text through unchanged.
        Assert.Equal(1, Login("", out datos, out error));
        Assert.Equal("Usuario requerido", error);
        Assert.Equal(0, Login("ADMIN", out datos, out error));
        Assert.Equal(new object[] { "ADMIN" }, (object[])datos);
    }

    [Fact]
    public void IAppServer_GuardaYDevuelveDatosDelProveedor()
    {
        Login();
        object owner = "", parametros = DBNull.Value;
        int errores, registros;
        var delta = new byte[] { 1, 2, 3 };
        // The server's AS_ApplyUpdates returns null, so this assertion requires KPeCerec to hand
        // that null back as DBNull.Value.
        Assert.Equal(DBNull.Value, kpecerec.AS_ApplyUpdates("dspMidas", delta, -1, out errores, ref owner));
        Assert.Equal(0, errores);
        Assert.Equal(delta, kpecerec.AS_GetRecords("dspMidas", -1, out registros, 0, null, ref parametros, ref owner));
        // parametros goes in as DBNull.Value, and the test expects it to come back as "" after the
        // round trip.
        Assert.Equal("", parametros);
        Assert.Contains("dspMidas", ((string)kpecerec.AS_GetProviderNames()).Split(','));
        Assert.Equal("dato", kpecerec.AS_DataRequest("dspMidas", new object[] { "dato" }));
        owner = 7;
        // The server returns whatever OwnerData it receives, so 7 coming back shows owner
        // travelled through the ref parameter.
        Assert.Equal(7, kpecerec.AS_GetParams("dspMidas", ref owner));
        Assert.Equal("fila", kpecerec.AS_RowRequest("dspMidas", "fila", 0, ref owner));
        // The server keeps CommandText under the provider name, and the next AS_GetRecords reads
        // it back, which is how the test sees that the command arrived.
        kpecerec.AS_Execute("dspExecute", "UPDATE T", ref parametros, ref owner);
        Assert.Equal("UPDATE T", kpecerec.AS_GetRecords("dspExecute", -1, out registros, 0, "", ref parametros, ref owner));
    }

    [Fact]
    public void Generic_DevuelveEmpresaPrimero()
    {
        Login();
        kpecerec.AsignaEmpresa(new object[] { "EMP01" });
        object datos;
        Assert.Equal(2, kpecerec.Generic(new object[] { "A", "B" }, out datos));
        Assert.Equal(new object[] { "EMP01", "A", "B" }, (object[])datos);
        // The server puts the company first and returns the input length, so 1 and { "EMP01", "" }
        // mean KPeCerec sent DBNull.Value as a one-element array holding "".
        Assert.Equal(1, kpecerec.Generic(DBNull.Value, out datos));
        Assert.Equal(new object[] { "EMP01", "" }, (object[])datos);
    }

    [Fact]
    public void BuscarFechaServidor_DevuelveLaHoraDelServidor()
    {
        Login();
        // The server runs in this process and returns its own DateTime.Now, so a one-minute window
        // on either side absorbs the call's delay.
        Assert.InRange(kpecerec.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidas_RequiereSesion()
    {
        // Before any login the server session has no user and faults with "Sesión no iniciada",
        // and the test expects that fault as a COMException carrying the text.
        Assert.Contains("Sesión no iniciada", Assert.Throws<COMException>(() => kpecerec.ActualizarSalidas("KPROG")).Message);
        Login();
        kpecerec.ActualizarSalidas("KPROG");
    }

    [Fact]
    public void BuscarPathProgramaArreglo_Y_GenerarRMT()
    {
        Login();
        object datos;
        kpecerec.BuscarPathProgramaArreglo(new object[] { "KNOMINA", "KPERSON" }, "", "A", "ADMIN", out datos);
        // The server appends ".exe" to each name, and GenerarRMT answers with the number of items
        // sent, 3 here.
        Assert.Equal(new object[] { "KNOMINA.exe", "KPERSON.exe" }, (object[])datos);
        Assert.Equal(3, kpecerec.GenerarRMT(new object[] { 1, 2, 3 }));
    }

    [Fact]
    public void EjecutarSQL_DevuelveRespuestaOError()
    {
        Login();
        object datos;
        string error;
        Assert.Equal(0, kpecerec.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
        Assert.Equal(new object[] { "SELECT 1" }, (object[])datos);
        Assert.Equal(1, kpecerec.EjecutarSQL(new object[] { "" }, out datos, out error));
        Assert.Equal("Sentencia SQL vacía", error);
    }

    [Fact]
    public void FallaDelServidor_EsCOMExceptionConSuMensaje()
    {
        Login();
        object owner = "", parametros = "";
        int registros;
        // The message must equal the server's fault text exactly, with nothing added around it.
        var e = Assert.Throws<COMException>(() => kpecerec.AS_GetRecords("dspNoExiste", -1, out registros, 0, "", ref parametros, ref owner));
        Assert.Equal("Proveedor no encontrado: dspNoExiste", e.Message);
    }

    [Fact]
    public void ConexionCaida_SeReabreYSeIngresaDeNuevo()
    {
        Login();
        object owner = "", parametros = "", datos;
        int errores, registros;
        string error;
        kpecerec.AS_ApplyUpdates("dspReconexion", new byte[] { 9 }, -1, out errores, ref owner);
        // The reopened host starts new per-session instances with no user, while the static
        // provider data keeps { 9 }, so this call succeeds only if KPeCerec opens a new channel
        // and logs in again before retrying.
        ReabrirHost();
        Assert.Equal(new byte[] { 9 }, kpecerec.AS_GetRecords("dspReconexion", -1, out registros, 0, "", ref parametros, ref owner));
        // A second reopen checks the same recovery on a call that returns data and an error text
        // rather than a provider packet.
        ReabrirHost();
        Assert.Equal(0, kpecerec.EjecutarSQL(new object[] { "SELECT 2" }, out datos, out error));
        Assert.Equal(new object[] { "SELECT 2" }, (object[])datos);
    }

    private void ReabrirHost()
    {
        // Aborting drops every open session, so KPeCerec's existing channel fails on its next
        // call.
        host.Abort();
        host = KPeCerecServicio.AbrirHost(puerto);
    }

    [Fact]
    public void ProgramLogin_SinServidor_DevuelveErrorDeComunicacion()
    {
        Login();
        host.Abort();
        object datos;
        string error;
        // With no host the login cannot connect, and the test expects code 1, datos 0 and a
        // non-empty error instead of an exception.
        Assert.Equal(1, Login("ADMIN", out datos, out error));
        Assert.Equal(0, datos);
        Assert.False(string.IsNullOrEmpty(error));
    }

    [Fact]
    public void DespuesDeDispose_LlamadaEsCOMException()
    {
        Login();
        // After Dispose any further call is expected to throw COMException.
        kpecerec.Dispose();
        Assert.Throws<COMException>(() => kpecerec.BuscarFechaServidor());
    }
}
