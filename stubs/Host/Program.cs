// Host example (stand-in for the host program): loads the shipped ATV31 model, fills the drive stand-in's
// registers from its arguments MNEMO=VALUE, refreshes the "RAM" parameters, updates the faults once and
// prints them. --canopen sets bCanOpen. The model is saved into the current folder.
using System;
using System.IO;
using System.Linq;
using ATV31Faults;
using CommonServiceTools;
using DD.SysDev.Architecture;
using ParametersManager;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

ModelManager oManager = new ModelManager(Path.Combine(AppContext.BaseDirectory, "ATV31.xml"), Directory.GetCurrentDirectory());
Drive oDrive = new Drive();

foreach (string strArg in args.Where(strArg => strArg.Contains('=')))
    oDrive.Registers[strArg.Split('=')[0]] = UInt16.Parse(strArg.Split('=')[1]);

// Rafraîchit les paramètres en ram
foreach (IModel oModel in oManager.GetModels())
{
    foreach (IParameter oParam in oModel.GetConfiguration("RAM").GetParameters())
    {
        UInt16 iValue = 0;
        oDrive.ReadParameter(oParam, ref iValue);
    }
}

FaultsParametersSynchro oSynchro = new FaultsParametersSynchro(new DeviceBrick(oManager), oDrive, args.Contains("--canopen"));
Console.WriteLine("Update: " + oSynchro.Update());

foreach (IModel oModel in oManager.GetModels())
{
    foreach (IParameter oParam in oModel.GetConfiguration("Faults").GetParameters())
        Console.WriteLine(oParam.GetAttribute("Code").AsString() + " Status=" + oParam.GetAttribute("Status").AsString());

    foreach (Parameter oParam in oModel.GetConfiguration("HistoryFaults").GetParameters())
        Console.WriteLine(oParam.Name + " ValueHistory=" + oParam.GetAttribute("ValueHistory").AsString() + " LongLabel=" + oParam.GetAttribute("LongLabel").AsString());
}
