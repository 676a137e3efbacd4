/*
 * Sets the licence server url from the first argument, then prints the program id for the given
 * program name and the results of an access check and a computer registration with the key.
 */
using System;
using com.evrivo.DRM;
using com.evrivo.DRM.Models;

// Arguments: the licence server's url, a program name and a licence key.
DrmManagerFactory.DrmServeurUrl = args[0];
var manager = DrmManagerFactory.DrmManager;
Console.WriteLine("Program id: " + manager.GetProgramId(args[1]));
Print("IsAccessAuthorized", await manager.IsAccessAuthorized(args[1]));
Print("RegisterComputer", await manager.RegisterComputer(args[1], args[2]));

// Prints one result line, adding the exception's message only when Exception is not null.
static void Print(string call, ApiActionResult result)
{
    Console.WriteLine($"{call}: Success={result.Success}, Details={result.Details}"
        + (result.Exception == null ? "" : $", Exception={result.Exception.Message}"));
}
