using System;
using System.IO;
using ATV31Faults;
using CommonServiceTools;
using DD.SysDev.Architecture;
using ParametersManager;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using Xunit;

namespace ATV31Faults.Tests
{
    public class FaultsParametersSynchroTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so every test gets a fresh model and its own empty
        /// folder.
        /// </summary>
        private readonly string m_strFolder = Directory.CreateTempSubdirectory().FullName;
        private readonly ModelManager m_Manager;
        private readonly Drive m_Drive = new Drive();

        public FaultsParametersSynchroTests()
        {
            m_Manager = new ModelManager(Path.Combine(AppContext.BaseDirectory, "ATV31.xml"), m_strFolder);
            // Preset to zero so that reading these registers succeeds unless a test removes one.
            foreach (string strMnemo in new[] { "LFT", "DP1", "DP2", "DP3", "DP4", "EP1", "EP2", "EP3", "EP4" })
                m_Drive.Registers[strMnemo] = 0;
        }

        private IConfiguration GetConfiguration(string strName)
        {
            return m_Manager.GetModels()[0].GetConfiguration(strName);
        }

        private string GetValue(string strConf, string strParam, string strAttribute)
        {
            return GetConfiguration(strConf).GetParameter(strParam).GetAttribute(strAttribute).AsString();
        }

        // Le rafraîchissement de l'hôte : lit chaque paramètre en ram
        private void SetRegister(string strMnemo, UInt16 iValue)
        {
            m_Drive.Registers[strMnemo] = iValue;
            // ReadParameter copies the register into the RAM parameter's Value; its result is
            // ignored, so a null parameter from GetParameter refreshes nothing.
            m_Drive.ReadParameter(GetConfiguration("RAM").GetParameter(strMnemo), ref iValue);
        }

        private bool IsSaved()
        {
            // SaveModelData writes Id.xml into the save folder, so the file exists only once
            // Update has saved.
            return File.Exists(Path.Combine(m_strFolder, "ATV31.xml"));
        }

        [Fact]
        public void Update_SavesEachFaultStateWhenItChanges()
        {
            // Bit 2 (0x0004) of DF1 is expected to set OHF only; clearing DF1 must bring its
            // Status back to 0 on the next Update.
            SetRegister("DF1", 0x0004);
            FaultsParametersSynchro oSynchro = new FaultsParametersSynchro(new DeviceBrick(m_Manager), m_Drive, false);

            Assert.True(oSynchro.Update());
            Assert.Equal("1", GetValue("Faults", "OHF", "Status"));
            Assert.Equal("0", GetValue("Faults", "OCF", "Status"));
            Assert.Equal("0", GetValue("Faults", "NOF", "Status"));
            Assert.True(IsSaved());

            SetRegister("DF1", 0);
            Assert.True(oSynchro.Update());
            Assert.Equal("0", GetValue("Faults", "OHF", "Status"));
        }

        [Fact]
        public void Update_KeepsFaultHistoryWithLabels()
        {
            SetRegister("DP1", 3);
            SetRegister("EP1", 0x0020);
            // The label written on EP2_W before Update is expected on EP1_W afterwards while
            // EP2_W's comes back empty; EP1's 0x0020 shows as its decimal text, 32.
            GetConfiguration("HistoryFaults").GetParameter("EP2_W").GetAttribute("LongLabel").ChangeFromString(this, "RUN");
            FaultsParametersSynchro oSynchro = new FaultsParametersSynchro(new DeviceBrick(m_Manager), m_Drive, false);

            Assert.True(oSynchro.Update());
            Assert.Equal("OHF", GetValue("HistoryFaults", "DP1_W", "ValueHistory"));
            Assert.Equal("Drive overheating", GetValue("HistoryFaults", "DP1_W", "LongLabel"));
            Assert.Equal("32", GetValue("HistoryFaults", "EP1_W", "ValueHistory"));
            Assert.Equal("RUN", GetValue("HistoryFaults", "EP1_W", "LongLabel"));
            Assert.Equal("NOF", GetValue("HistoryFaults", "DP2_W", "ValueHistory"));
            Assert.Equal("", GetValue("HistoryFaults", "EP2_W", "LongLabel"));
        }

        [Fact]
        public void Update_OverCanOpen_SkipsFaultStates()
        {
            SetRegister("DF1", 0x0004);
            // With bCanOpen true the Status attributes stay untouched, yet the model is still
            // saved.
            FaultsParametersSynchro oSynchro = new FaultsParametersSynchro(new DeviceBrick(m_Manager), m_Drive, true);

            Assert.True(oSynchro.Update());
            Assert.Equal("0", GetValue("Faults", "OHF", "Status"));
            Assert.True(IsSaved());
        }

        [Fact]
        public void Update_RegisterNotRead_ReturnsFalseAndSavesNothing()
        {
            m_Drive.Registers.Remove("DP4");
            FaultsParametersSynchro oSynchro = new FaultsParametersSynchro(new DeviceBrick(m_Manager), m_Drive, false);

            // DP4 is gone from the registers, so its read answers Not_Valid; Update must then
            // return false and leave no file.
            Assert.False(oSynchro.Update());
            Assert.False(IsSaved());
        }

        [Fact]
        public void Update_WithServiceTools_ReadsThroughThem()
        {
            // The synchro gets empty tools; Update(null) is expected to keep the tools passed
            // earlier, since DP1 = 2, written only in the register, still turns into SCF.
            FaultsParametersSynchro oSynchro = new FaultsParametersSynchro(new DeviceBrick(m_Manager), new Drive(), false);
            SetRegister("DP1", 1);

            Assert.True(oSynchro.Update(m_Drive));
            Assert.Equal("OCF", GetValue("HistoryFaults", "DP1_W", "ValueHistory"));

            m_Drive.Registers["DP1"] = 2;
            Assert.True(oSynchro.Update(null));
            Assert.Equal("SCF", GetValue("HistoryFaults", "DP1_W", "ValueHistory"));
        }

        [Fact]
        public void Fault_AnswersFromItsParameter()
        {
            // Without SetParameter a Fault answers an empty code and -1.
            Fault oFault = new Fault();
            Assert.Equal(String.Empty, oFault.GetCode());
            Assert.Equal(-1, oFault.GetCodeValue());

            oFault.SetParameter(GetConfiguration("Faults").GetParameter("OLF"), GetConfiguration("RAM").GetParameter("DF1"));
            Assert.Equal("OLF", oFault.GetCode());
            Assert.Equal("Motor overload", oFault.GetLabel());
            Assert.Equal(4, oFault.GetCodeValue());
        }
    }
}
