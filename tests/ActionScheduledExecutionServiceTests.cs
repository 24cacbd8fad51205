using System;
using System.Configuration;
using System.IO;
using AlneDex.StandIn;
using AlneDex.WindowsServices.ActionScheduledExecution;
using MySqlConnector;
using Xunit;

public class ActionScheduledExecutionServiceTests {
    static ActionScheduledExecutionServiceTests() {
        StandInService.Open();
    }

    private static Object Sql(String sql) {
        using (var connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["AlneDex"].ConnectionString)) {
            connection.Open();
            return new MySqlCommand(sql, connection).ExecuteScalar();
        }
    }

    /// <summary>
    /// Each summary entry joins ActionName, ExecutionState, Retries or '-', 1 if ExecutedDate is
    /// set or 0 if not, and ErrorMessage. For example, a211 is a Executed with Retries 1 and a
    /// date, and f1-0 is f still Pending.
    /// </summary>
    private static Object RunOneCycle(String queryName, String rows) {
        Sql("DELETE FROM ActionSchedule; INSERT INTO ActionSchedule (ActionName, ActionType, DocumentUniqueIdentifier, Retries, ScheduledDate) VALUES " + rows);
        var service = new ActionScheduledExecutionService { QueryName = queryName };
        service.onDebug();
        service.Stop();
        return Sql("SELECT GROUP_CONCAT(ActionName, ExecutionState, IFNULL(Retries, '-'), ExecutedDate IS NOT NULL, IFNULL(ErrorMessage, '')) FROM ActionSchedule");
    }

    [Fact]
    public void ExecutesDueActionsAndOptionsOnly() {
        var standInOutput = new StringWriter();
        Console.SetOut(standInOutput);
        Assert.Equal("a211,o211,f1-0", RunOneCycle("", "('a', 1, 'd', NULL, UTC_DATE()), ('o', 2, 'd', NULL, UTC_DATE()), ('f', 1, 'd', NULL, '2100-1-1')"));
        Assert.Contains("Option o on d", standInOutput.ToString());
    }

    [Fact]
    public void KeepsErrorAndRetriesThenFailsAtFifthTry() {
        Assert.Equal("w110No document,x350No document", RunOneCycle("", "('w', 1, '', 0, UTC_DATE()), ('x', 1, '', 4, UTC_DATE())"));
    }

    [Fact]
    public void ConfiguredQueryChoosesTheRows() {
        // Chosen ignores its arguments and selects row c, so c runs although it is scheduled in
        // 2100, while the due row d stays pending.
        Sql("CREATE OR REPLACE PROCEDURE Chosen(StartIdx INT, EndIdx INT, CurrentDate DATETIME) SELECT * FROM ActionSchedule WHERE ActionName = 'c'");
        Assert.Equal("c211,d1-0", RunOneCycle("Chosen", "('c', 2, 'd', NULL, '2100-1-1'), ('d', 2, 'd', NULL, UTC_DATE())"));
    }
}
