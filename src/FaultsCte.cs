/*
 * Supplies, through static getters, the fixed names used to look up configurations (RAM, Faults,
 * HistoryFaults) and attributes (code, label, register mnemonic and bit, value, status, history
 * value, mnemonic) in the parameters manager. Each getter returns one private constant, so
 * changing an entry here changes what every caller reads.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace ATV31Faults
{
    /// <summary>
    /// Has no access modifier, so it is internal and visible only inside this assembly.
    /// </summary>
    class FaultsCte
    {
        private const string cte_Code = "Code";
        private const string cte_RegisterMnemo = "RegisterMnemo";
        private const string cte_RegisterBit = "RegisterBit";
        private const string cte_Value = "Value";
        private const string cte_CodeValue = "CodeValue"; // code value
        private const string cte_LongLabel = "LongLabel";
        private const string cte_Status = "Status";
        /// <summary>
        /// A model must provide both the RAM and Faults configurations, or InitFaultList skips it;
        /// HistoryFaults is optional.
        /// </summary>
        private const string cte_RamConf = "RAM";
        private const string cte_FaultsConf = "Faults"; // configuration des déclarations des défauts
        private const string cte_HistoryConf = "HistoryFaults";
        private const string cte_ValueHistory = "ValueHistory";
        private const string cte_Mnemo = "Mnemo"; // code mnemonique

        public static string GetCodeValue()
        {
            return cte_CodeValue;
        }

        public static string GetCode()
        {
            return cte_Code;
        }

        public static string GetRegisterMnemo()
        {
            return cte_RegisterMnemo;
        }

        public static string GetRegisterBit()
        {
            return cte_RegisterBit;
        }

        public static string GetValue()
        {
            return cte_Value;
        }

        public static string GetLongLabel()
        {
            return cte_LongLabel;
        }

        public static string GetStatus()
        {
            return cte_Status;
        }

        public static string GetConfRam()
        {
            return cte_RamConf;
        }

        public static string GetConfFaults()
        {
            return cte_FaultsConf;
        }

        public static string GetConfHistory()
        {
            return cte_HistoryConf;
        }

        public static string GetValueHistory()
        {
            return cte_ValueHistory;
        }

        public static string GetMnemo()
        {
            return cte_Mnemo;
        }
    }
}
