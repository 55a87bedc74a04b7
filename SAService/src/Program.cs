/*
 * Entry point that hands one Service1 instance to the service control manager, which then calls
 * its start and stop methods.
 */
using System.ServiceProcess;

namespace SAService
{
    internal static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        static void Main()
        {
            ServiceBase[] servicesToRun;
            servicesToRun = new ServiceBase[] 
            { 
                new Service1() 
            };
            ServiceBase.Run(servicesToRun);
        }
    }
}
