using System.ServiceProcess;


namespace AlneDex.WindowsServices.ActionScheduledExecution {
    internal static class ActionScheduledExecutionProgram {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main() {
            ServiceBase[] servicesToRun;
            servicesToRun = new ServiceBase[] {
				new ActionScheduledExecutionService()
			};

            // Blocks until the service stops; works only when started by the Service Control
            // Manager.
            ServiceBase.Run(servicesToRun);
        }
    }
}
