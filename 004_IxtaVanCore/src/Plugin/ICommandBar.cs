/*
 * Extends IBar with command lookup and execution: it runs a command by tab, group and name,
 * translates between function codes and button names, and lists function names.
 */
using IxtaVan.Core.Plugin.Commands;
using System.Collections.Generic;

namespace IxtaVan.Core.Plugin;
public interface ICommandBar: IBar
{
    bool ExecuteCommand(string tabName, string groupName, string commandName);

    string GetButtonName(string functionCode);

    string GetButtonCode(string functionName);

    bool IsGetButtonCodeValid(string functionCode);

    void ExecuteCode(string functionCode);

    IEnumerable<string> GetAllFunctionName();
}
