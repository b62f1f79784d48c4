/*
 * Copies fault history from RAM parameters into the HistoryFaults configuration and keeps each
 * fault's status up to date. The constructor runs InitFaultList, which walks every model. Where
 * both RAM and Faults configurations exist, it builds a Fault per declared fault and collects the
 * DP1–DP4 and EP1–EP4 RAM parameters, their _W history counterparts and LFT. Update then reads
 * those parameters through the common service tools and writes codes, labels and values into the
 * history parameters matched by Mnemo. It then saves every model. The lists are shared between
 * InitFaultList and Update and are only ever appended to.
 */
using System;
using System.Collections.Generic;

using CommonServiceTools;
using ParametersManager;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using DD.SysDev.Architecture;
using System.Collections;

namespace ATV31Faults
{
    public class FaultsParametersSynchro
    {
        private const  int TIME_OUT = 30000;

        protected readonly IDeviceBrick m_SystemDeviceBrick;
        protected List<Fault> m_ListFaults;
        protected List<IParameter> m_ListDP;
        protected List<IParameter> m_ListEP;
        protected List<IParameter> m_ListWriteDP;
        protected List<IParameter> m_ListWriteEP;
        protected ICommonServiceTools m_CommonServiceTools;

        /// <summary>
        /// When true, Update skips refreshing and saving the per-fault status bits.
        /// </summary>
        protected bool m_bCanOpen;

        /// <summary>
        /// Update reads it only to decide whether to continue; a failed read skips the history
        /// refresh.
        /// </summary>
        IParameter m_ParamLFT;

        //###########################################################################
        // CONSTRUCTORS
        //###########################################################################
        //
        public FaultsParametersSynchro(IDeviceBrick ServiceOwner, ICommonServiceTools CommonServiceTools, bool bCanOpen)
        {
            m_SystemDeviceBrick = ServiceOwner;
            m_ListFaults = new List<Fault>();
            m_ListDP = new List<IParameter>();
            m_ListEP = new List<IParameter>();
            m_ListWriteDP = new List<IParameter>();
            m_ListWriteEP = new List<IParameter>();
            m_bCanOpen = bCanOpen;
            m_CommonServiceTools = CommonServiceTools;

            InitFaultList();
        }
        //
        //###########################################################################
        // PUBLIC METHODS
        //###########################################################################
        public bool Update(ICommonServiceTools CommonServiceTools)
        {
            // A null argument keeps the tools supplied earlier rather than clearing them.
            if(CommonServiceTools != null)
                m_CommonServiceTools = CommonServiceTools;

            return Update();
        }

            public bool Update()
        {
            bool bUpdateFaultList = false;
            bool bCorrectMngt = true;

            // An empty fault list, for example when no model had both RAM and Faults
            // configurations at construction, triggers another scan on each call.
            if (m_ListFaults.Count == 0)
            {
                InitFaultList();
                bUpdateFaultList = true;
            }

            // Lit chaque défaut codé, Mise à jour des paramètres
            if (!m_bCanOpen)
            {
                foreach (Fault oFault in m_ListFaults)
                {
                    // Save runs only for faults whose state moved, so Status is written on
                    // changes, not on every poll.
                    if (oFault.Update())
                    {
                        oFault.Save();
                        bUpdateFaultList = true;
                    }
                }
            }

            // Lecture du LFT
            UInt16 iLFT = 0;
            // A failed read leaves bCorrectMngt false, which skips the EP and DP passes and the
            // model save, and makes Update return false.
            if (!ReadParameter(m_ParamLFT, ref iLFT))
                bCorrectMngt = false;            
            bUpdateFaultList = true;

            if (bCorrectMngt && bUpdateFaultList)
            {
                // Lit chaque EPi, Sauvegarde le EPi dans EPi de l'historique
                foreach (IParameter oParamEP in m_ListEP)
                {
                    UInt16 iValue = 0;

                    // The first failing read stops the EP pass. EP values already copied stay
                    // written, but the DP pass and the save are skipped.
                    if (!ReadParameter(oParamEP, ref iValue))
                    {
                        bCorrectMngt = false;
                        break;
                    }

                    // The raw 16-bit value is stored as decimal text in ValueHistory of the EP_W
                    // parameter whose Mnemo equals this EP's.
                    GetDisplayParameter(oParamEP, m_ListWriteEP).GetAttribute(FaultsCte.GetValueHistory()).ChangeFromString(this, iValue.ToString());
                }

                if (bCorrectMngt)
                {
                    // Lit chaque DPi, récupère le code du défaut associé
                    int iIndex = 0;
                    // iIndex counts DP parameters in m_ListDP order and selects the EP_W entry
                    // that gets the label for this DP.
                    foreach (IParameter oParamDP in m_ListDP)
                    {
                        UInt16 iValue = 0;
                        if (!ReadParameter(oParamDP, ref iValue))
                        {
                            bCorrectMngt = false;
                            break;
                        }
                        oParamDP.GetAttribute(FaultsCte.GetValue());
                        // A value that matches no fault's code value yields an empty code, and
                        // then an empty label.
                        String strCode = ValueToEnum(iValue);

                        UpdateDisplayParameter(oParamDP, strCode);

                        // Must run after UpdateDisplayParameter, because it reads the code just
                        // written to the DP_W ValueHistory. It must also follow the EP pass, which
                        // filled the EP_W values it decodes.
                        UpdateHistoryRegister(oParamDP, iIndex);
                        iIndex++;
                    }
                }

                if (bCorrectMngt)
                {
                    // Saves every model, not only the ones that supplied parameters.
                    SaveModel();
                }

            }

            return bCorrectMngt;
        }
        //
        //############################################################################
        // PRIVATE METHODS
        //############################################################################
        private void UpdateDisplayParameter(IParameter ParamDP, String strCode)
        {
            // The label comes from the first fault whose code matches, and is empty when none
            // does.
            GetDisplayAttributeLabel(ParamDP).ChangeFromString(this, GetLabelFromCode(strCode));
            IAttribute oDisplayAttrValue = GetDisplayAttributeValue(ParamDP);
            oDisplayAttrValue.ChangeFromString(this, strCode);
        }

        private void UpdateHistoryRegister(IParameter ParamDP, int iIndex)
        {
            // Reads the code that UpdateDisplayParameter stored for this DP.
            IExtendedAttribute oValue = GetDisplayParameter(ParamDP, m_ListWriteDP).GetAttribute(FaultsCte.GetValueHistory());

            // Pairing is by position: the n-th DP uses the n-th EP_W, so a DP missing from RAM
            // shifts later DPs onto earlier EP_W entries.
            IParameter oTargetDP = m_ListWriteEP[iIndex];

            // Si il n'y a pas de défaut actuel, on efface le libellé
            if (oValue.AsString() != "NOF")
            {
                // Codes and masks are paired by index and tested in order. The first mask whose
                // bits are all set in the EP_W value supplies the label. The last mask is 0, which
                // matches any value, so it acts as the fallback. Example: a stored value of 0x1004
                // matches 0x0004 first and gives NST.
                string[] tabCodeCmd = { "NST", "FST", "DCB", "CLI", "ACC", "DEC", "RUN", "RDY" };

                UInt16[] tabCodeValue = { 0x0004,
                                          0x1000,
                                          0x0040,
                                          0x0800,
                                          0x0200,
                                          0x0400,
                                          0x0020,
                                          0x0000 };

                try
                {

                    // Text that is not a 16-bit number throws here, and the empty catch then
                    // leaves the label as it was.
                    UInt16 uiCmd = UInt16.Parse(oTargetDP.GetAttribute(FaultsCte.GetValueHistory()).AsString());

                    for (int iBitNb = 0; iBitNb < tabCodeCmd.Length; iBitNb++)
                    {
                        if((uiCmd & tabCodeValue[iBitNb]) == tabCodeValue[iBitNb])
                        {
                            oTargetDP.GetAttribute(FaultsCte.GetLongLabel()).ChangeFromString(this, tabCodeCmd[iBitNb]);
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                oTargetDP.GetAttribute(FaultsCte.GetLongLabel()).ChangeFromString(this, "");
            }

        }

        private void Add(List<IParameter> ListParam, IParameter FaultParamHistory)
        {
            ListParam.Add(FaultParamHistory);
        }

        private IAttribute GetDisplayAttributeValue(IParameter ParamIn)
        {
            // Returns the ValueHistory attribute of the matching DP_W parameter, or null when no
            // DP_W shares the Mnemo.
            IParameter oDisplayParameter = null;

            if ((oDisplayParameter = GetDisplayParameter(ParamIn, m_ListWriteDP)) != null)
            {
                return oDisplayParameter.GetAttribute(FaultsCte.GetValueHistory());
            }

            return null;
        }

        private IAttribute GetDisplayAttributeLabel(IParameter ParamIn)
        {
            IParameter oDisplayParameter = null;

            if ((oDisplayParameter = GetDisplayParameter(ParamIn, m_ListWriteDP)) != null)
            {
                return oDisplayParameter.GetAttribute(FaultsCte.GetLongLabel());
            }

            return null;
        }

        /// <summary>
        /// Linear search by equal Mnemo attributes; returns the first match, or null when none
        /// matches.
        /// </summary>
        private IParameter GetDisplayParameter(IParameter ParamDP, List<IParameter> ListWriteEPDP)
        {
            IParameter ParamDisplay = null;

            foreach (IParameter oParamDisplay in ListWriteEPDP)
            {
                String strMnemoDisplay = oParamDisplay.GetAttribute(FaultsCte.GetMnemo()).AsString();
                String strMnemoDataPool = ParamDP.GetAttribute(FaultsCte.GetMnemo()).AsString();

                if (strMnemoDisplay == strMnemoDataPool)
                {
                    ParamDisplay = oParamDisplay;
                    break;
                }
            }

            return ParamDisplay;
        }

        /// <summary>
        /// Same first-match search as GetLabelFromCode, returning the Fault itself or null.
        /// </summary>
        private Fault GetFault(String strCode)
        {
            Fault oFaultReq = null;

            foreach (Fault oFault in m_ListFaults)
            {
                if (oFault.GetCode() == strCode)
                {
                    oFaultReq = oFault;
                    break;
                }
            }

            return oFaultReq;
        }

        /// <summary>
        /// Returns the code of the first fault, in m_ListFaults order, whose code value equals the
        /// register value, or empty text. Faults with an unparsable code value report 0 and so
        /// match a value of 0.
        /// </summary>
        private String ValueToEnum(int iFaultValue)
        {
            foreach (Fault oFault in m_ListFaults)
            {
                if (oFault.GetCodeValue() == iFaultValue)
                {
                    return oFault.GetCode();
                }
            }

            return "";
        }

        private String GetLabelFromCode(String strCodeIn)
        {
            foreach (Fault oFlt in m_ListFaults)
            {
                if (oFlt.GetCode() == strCodeIn)
                {
                    return oFlt.GetLabel();
                }
            }

            return "";
        }

        /* Lit un paramètre */
        private bool ReadParameter(IParameter ParamDP, ref UInt16 iValue)
        {
            bool bOk = true;

            // Without service tools nothing is read: the result is true and iValue keeps its
            // caller's value, which is 0 in Update. Only Result.Not_Valid counts as failure.
            if (m_CommonServiceTools != null)
            {
                if (m_CommonServiceTools.ReadParameter(ParamDP, ref iValue) == Result.Not_Valid)
                    bOk = false;
            }

            return bOk;

        }
        private void SaveModel()
        {

            foreach (IModel Mdl in m_SystemDeviceBrick.ParametersManager.GetModels())
                m_SystemDeviceBrick.ParametersManager.SaveModelData(Mdl.Id);
        }

        private void InitFaultList()
        {
            // Faults and RAM parameters from every qualifying model are appended to the same
            // lists, and a later model's LFT replaces an earlier one.
            foreach (IModel Mdl in m_SystemDeviceBrick.ParametersManager.GetModels())
            {
                IConfiguration ConfRam = Mdl.GetConfiguration(FaultsCte.GetConfRam());
                IConfiguration ConfFaults = Mdl.GetConfiguration(FaultsCte.GetConfFaults());
                IConfiguration ConfHistory = Mdl.GetConfiguration(FaultsCte.GetConfHistory());

                if (ConfFaults != null && ConfRam != null)
                {
                    IList<IParameter> ParamFaults = ConfFaults.GetParameters();
                    Fault oFault = null;
                    IAttribute oAttribute = null;
                    IParameter oParam = null;

                    //Création et initialisation des défauts
                    foreach (IParameter Param in ParamFaults)
                    {
                        oFault = new Fault();

                        // Recherche le parametre en ram qui correspond avec le
                        // registre du bit

                        oAttribute = Param.GetAttribute(FaultsCte.GetRegisterMnemo());

                        // Recup param en ram
                        oParam = ConfRam.GetParameter(oAttribute.AsString());
                        // oParam is the RAM parameter named by the fault's RegisterMnemo and
                        // becomes the parent whose register bit Fault.GetState reads.
                        oFault.SetParameter(Param, oParam);
                        m_ListFaults.Add(oFault);
                    }
                    
                    // dp
                    if (ConfRam.GetParameter("DP1") != null)
                    {
                        // Only DP parameters present in RAM are added, so m_ListDP may hold fewer
                        // than four entries.
                        Add(m_ListDP, ConfRam.GetParameter("DP1"));
                    }

                    if (ConfRam.GetParameter("DP2") != null)
                    {
                        Add(m_ListDP, ConfRam.GetParameter("DP2"));
                    }

                    if (ConfRam.GetParameter("DP3") != null)
                    {
                        Add(m_ListDP, ConfRam.GetParameter("DP3"));
                    }

                    if (ConfRam.GetParameter("DP4") != null)
                    {
                        Add(m_ListDP, ConfRam.GetParameter("DP4"));
                    }

                    if (ConfHistory != null)
                    {

                        // Added unchecked, so the list gets four entries per model with a
                        // HistoryFaults configuration, null where a name is absent.
                        Add(m_ListWriteDP, ConfHistory.GetParameter("DP1_W"));
                        Add(m_ListWriteDP, ConfHistory.GetParameter("DP2_W"));
                        Add(m_ListWriteDP, ConfHistory.GetParameter("DP3_W"));
                        Add(m_ListWriteDP, ConfHistory.GetParameter("DP4_W"));
                    }

                    //ep
                    if (ConfRam.GetParameter("EP1") != null)
                    {
                        Add(m_ListEP, ConfRam.GetParameter("EP1"));
                    }

                    if (ConfRam.GetParameter("EP2") != null)
                    {
                        Add(m_ListEP, ConfRam.GetParameter("EP2"));
                    }

                    if (ConfRam.GetParameter("EP3") != null)
                    {
                        Add(m_ListEP, ConfRam.GetParameter("EP3"));
                    }

                    if (ConfRam.GetParameter("EP4") != null)
                    {
                        Add(m_ListEP, ConfRam.GetParameter("EP4"));
                    }

                    if (ConfHistory != null)
                    {

                        Add(m_ListWriteEP, ConfHistory.GetParameter("EP1_W"));
                        Add(m_ListWriteEP, ConfHistory.GetParameter("EP2_W"));
                        Add(m_ListWriteEP, ConfHistory.GetParameter("EP3_W"));
                        Add(m_ListWriteEP, ConfHistory.GetParameter("EP4_W"));
                    }

                    if (ConfRam.GetParameter("LFT") != null)
                    {
                        m_ParamLFT = ConfRam.GetParameter("LFT");
                    }
                }
            }
        }

        //###########################################################################
        // EVENT HANDLING
        //
        // Reaction on parameters modification or update
        //###########################################################################
        //
        public void OnChange(object sender, IAttribute attribute)
        {
        }
    }
}
