// Hace la parte del cliente Delphi: crea KNmChfto, se conecta, inicia sesión, pide la fecha del
// servidor y ejecuta una sentencia.
// Uso: Cliente.exe HOST:PUERTO KNmChftoWCF USUARIO CLAVE "SENTENCIA"
using System;
using KNmChftoBD;

namespace Cliente
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 5)
            {
                Console.WriteLine("Uso: Cliente.exe HOST:PUERTO KNmChftoWCF USUARIO CLAVE \"SENTENCIA\"");
                return 2;
            }
            KNmChfto gateway = new KNmChfto();
            gateway.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            int codigo = gateway.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + codigo + " " + error);
            if (codigo == 1)
            {
                gateway.Dispose();
                return 1;
            }
            Console.WriteLine("BuscarFechaServidor: " + gateway.BuscarFechaServidor());
            object salida;
            int filas = gateway.EjecutarSQL(new object[] { args[4] }, out salida, out error);
            Console.WriteLine("EjecutarSQL: " + filas + " " + string.Join(", ", (object[])salida));
            gateway.Dispose();
            return 0;
        }
    }
}
