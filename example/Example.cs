// Example.exe HOST PORT USER: does what the COM caller (the Delphi client) does with KPeCerec.
using System;
using KPeCerecBD;

class Example
{
    static void Main(string[] args)
    {
        var kpecerec = new KPeCerec();
        // args[0] is the server host and args[1] its port, so both must be given before any call
        // is made.
        kpecerec.Set_Appserver(args[0], args[1]);
        // parametros and owner are passed by ref to the AS_ calls and may come back changed.
        object datos, parametros = DBNull.Value, owner = "";
        string error;
        int resultado = kpecerec.ProgramLogin(new object[] { args[2], "clave" }, out datos, out error);
        Console.WriteLine("ProgramLogin: " + resultado + " " + Texto(datos) + " " + error);
        // A result of 1 marks a failed login (its error text is printed just above), and every
        // later call is skipped.
        if (resultado == 1)
            return;
        kpecerec.AsignaEmpresa(new object[] { "EMPRESA01" });
        Console.WriteLine("BuscarFechaServidor: " + kpecerec.BuscarFechaServidor());
        int errores, registros;
        // This has to run before AS_GetRecords: KPeCerecServer hands back the delta stored here
        // under the same provider name, so the cast below prints 01-02-03.
        kpecerec.AS_ApplyUpdates("dspEmpleados", new byte[] { 1, 2, 3 }, -1, out errores, ref owner);
        Console.WriteLine("AS_ApplyUpdates: " + errores + " errores");
        object paquete = kpecerec.AS_GetRecords("dspEmpleados", -1, out registros, 0, "", ref parametros, ref owner);
        Console.WriteLine("AS_GetRecords: " + BitConverter.ToString((byte[])paquete));
        resultado = kpecerec.EjecutarSQL(new object[] { "SELECT * FROM EMPLEADOS" }, out datos, out error);
        Console.WriteLine("EjecutarSQL: " + resultado + " " + Texto(datos) + " " + error);
        resultado = kpecerec.Generic(new object[] { "A", "B" }, out datos);
        Console.WriteLine("Generic: " + resultado + " " + Texto(datos));
        kpecerec.Dispose();
    }

    static string Texto(object datos)
    {
        // Arrays print as their items joined by commas, and anything else goes through
        // Convert.ToString, which gives "" for null.
        return datos is object[] ? string.Join(",", (object[])datos) : Convert.ToString(datos);
    }
}
