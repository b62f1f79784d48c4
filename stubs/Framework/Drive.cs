// Stand-in for the service tools (CommonServiceTools) and the ATV31 drive they read: registers held by mnemonic.
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Parameters;

namespace CommonServiceTools
{
    public enum Result
    {
        Ok,
        Not_Valid
    }

    public interface ICommonServiceTools
    {
        Result ReadParameter(IParameter Param, ref UInt16 iValue);
    }

    //############################################################################
    // Class Drive : registres du variateur par mnémonique
    //############################################################################
    public class Drive : ICommonServiceTools
    {
        public Dictionary<string, UInt16> Registers { get; } = new Dictionary<string, UInt16>();

        /// <summary>
        /// Lit le registre du paramètre (attribut Mnemo) et rafraîchit son attribut Value.
        /// </summary>
        public Result ReadParameter(IParameter Param, ref UInt16 iValue)
        {
            UInt16 iRegister;

            if (Param == null || !Registers.TryGetValue(Param.GetAttribute("Mnemo").AsString(), out iRegister))
                return Result.Not_Valid;

            iValue = iRegister;
            Param.GetAttribute("Value").ChangeFrom(this, iValue);
            return Result.Ok;
        }
    }
}
