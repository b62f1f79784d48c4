/*
 * Tracks one declared fault whose state is one bit of a 16-bit register held by a parent
 * parameter. SetParameter must run first: it binds the fault parameter, the parent register and
 * the Status attribute. Until then Update reports no change and the getters return empty text or
 * -1. Update re-reads the bit and records whether the on/off state moved; Save then writes the
 * recorded state into Status. Code, label and numeric code value are read from the fault
 * parameter's attributes each time they are asked for.
 */
using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ATV31Faults
{
    //############################################################################
    // Class Fault
    //############################################################################
    public class Fault
    {
        /// <summary>
        /// Status attribute of the fault parameter; Save writes the state here.
        /// </summary>
        private IAttribute m_Value;

        private IParameter m_ParamFault;
        private IParameter m_ParentFault;
        /// <summary>
        /// Holds 0 or 1 from e_State_Faults. It starts at 0 (off), so the first Update reports a
        /// change only when the bit is already set.
        /// </summary>
        private ushort m_iState;

        private enum e_State_Faults
        {
            e_State_Fault_Off,
            e_State_Fault_On
        }

        //############################################################################
        // Constructeurs
        //############################################################################

        public Fault()
        {
        }

        private UInt16 FaultStateToEnum(bool bFaultOn)
        {
            if (bFaultOn)
                return (ushort)e_State_Faults.e_State_Fault_On;

            return (ushort)e_State_Faults.e_State_Fault_Off;
        }

        //############################################################################
        // Fonction SetParameter
        //############################################################################
        public virtual void SetParameter(IParameter ParamFault, IParameter ParamParent)        
        {
            m_ParentFault = ParamParent;
            m_ParamFault = ParamFault;
            m_Value = m_ParamFault.GetAttribute(FaultsCte.GetStatus());
            // Resetting to off means a rebind is treated as a fresh fault by the next Update.
            m_iState = 0;
        }

        /// <summary>
        /// Lit l'état du bit du défaut dans le registre parent.
        /// </summary>
        protected virtual UInt16 GetState()
        {
            // The first byte of RegisterBit is the bit index, and the first two bytes of the
            // parent's Value attribute form the register. An index of 16 or more reads as off
            // through the ushort IsTrue overload. Example: bit 3 with register 0x0008 gives on.
            IExtendedAttribute oBitParam = m_ParamFault.GetAttribute(FaultsCte.GetRegisterBit());

            byte byteBit = oBitParam.AsBytes()[0];
            ushort iRegisterValue = System.BitConverter.ToUInt16(m_ParentFault.GetAttribute(FaultsCte.GetValue()).AsBytes(), 0);
            return FaultStateToEnum(BitField.IsTrue(iRegisterValue, byteBit));
        }

        //############################################################################
        // Fonction update
        //############################################################################
        /// <summary>
        /// Met a jour l'état.
        /// </summary>
        public virtual bool Update()
        {
            bool bStateChanged = false;

            if (m_ParamFault != null)
            {
                UInt16 iNewState = GetState();

                if (iNewState != m_iState)
                {
                    m_iState = iNewState;
                    bStateChanged = true;
                }
            }

            return bStateChanged;
        }

        public String GetCode()
        {
            String strCode = String.Empty;

            if (m_ParamFault != null)
                strCode = m_ParamFault.GetAttribute(FaultsCte.GetCode()).AsString();

            return strCode;
        }

        public String GetLabel()
        {
            String strLabel = String.Empty;

            if (m_ParamFault != null)
                strLabel = m_ParamFault.GetAttribute(FaultsCte.GetLongLabel()).AsString();

            return strLabel;
        }

        public Int32 GetCodeValue()
        {
            Int32 iValue = -1;

            // When the text does not parse, TryParse sets iValue to 0, so -1 comes back only when
            // no parameter is bound.
            if (m_ParamFault != null)
                Int32.TryParse(m_ParamFault.GetAttribute(FaultsCte.GetCodeValue()).AsString(), out iValue);

            return iValue;
        }

        //############################################################################
        // Fonction Save
        //############################################################################
        /// <summary>
        /// Sauvegarde l'état dans Value.
        /// </summary>
        public virtual void Save()
        {
            if (m_Value != null)
                m_Value.ChangeFrom(this, m_iState);
        }

    }
}
