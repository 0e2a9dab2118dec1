/*
 * Runs a flashing flow in which an implementation supplies ten steps and the sealed default method
 * OTAFlow calls them in declared order. OTAFlow reads and writes otaFailedStep and
 * otaForceFailedStep on the shared OTAService.Instance. When otaForceFailedStep equals a step's
 * number (1 to 10), that step's result becomes a forced failure, and the failing step's number is
 * written to otaFailedStep. Steps 1 to 5 stop the flow on failure. Clearing and programming are
 * each retried up to three times and then the flow carries on, so the exit steps still run.
 */
namespace Zalmenia.MacOTA.Lib.Model
{
    /// <summary>
    /// 烧录工具的通用操作接口，不同方案的操作需要实现以下接口定义的函数，
    /// 是目前在用的情景。
    /// </summary>
    internal interface IScaler
    {
        #region InterfaceFunctions
        /// <summary>
        /// A step lets the flow continue only by returning Success; ClearData and CheckClearResult
        /// are retried as a pair.
        /// </summary>
        internal Constant.ErrorCode OTAFlow_ActionBeforeEnterISP();
        internal Constant.ErrorCode OTAFlow_EnterISP();
        internal Constant.ErrorCode OTAFlow_GetFlashID();
        internal Constant.ErrorCode OTAFlow_DisableWriteProtect();
        internal Constant.ErrorCode OTAFlow_ExtraAction();
        internal Constant.ErrorCode OTAFlow_ClearData();
        internal Constant.ErrorCode OTAFlow_CheckClearResult();
        internal Constant.ErrorCode OTAFlow_ProgramData();
        internal Constant.ErrorCode OTAFlow_ExitISP();
        internal Constant.ErrorCode OTAFlow_ActionAfterExitISP();
        #endregion

        /// <summary>
        /// Being sealed, this order cannot be replaced by implementers; they only supply the steps.
        /// </summary>
        internal sealed Constant.ErrorCode OTAFlow()
        {
            Constant.ErrorCode retErrorCode = Constant.ErrorCode.Success;
            Constant.ErrorCode actionErrorCode = Constant.ErrorCode.Success;
            //Force fail interface for test
            //Please do not modify this part!
            if (OTAService.Instance.otaFailedStep <= 5)
            {
                // Steps 1 to 5 run only while otaFailedStep is 5 or less; a value of 6 or more
                // makes the flow start directly at clearing.
                actionErrorCode = OTAFlow_ActionBeforeEnterISP();
                // The forced-failure check comes after the real call, so the step's own effects
                // still happen before its result is replaced.
                if (OTAService.Instance.otaForceFailedStep == 1)
                {
                    actionErrorCode = Constant.ErrorCode.Fail_OTAFlow_ManuallyForceFailed;
                }
                if (actionErrorCode != Constant.ErrorCode.Success)
                {
                    OTAService.Instance.otaFailedStep = 1;
                    return actionErrorCode;
                }
                actionErrorCode = OTAFlow_EnterISP();
                if (OTAService.Instance.otaForceFailedStep == 2)
                {
                    actionErrorCode = Constant.ErrorCode.Fail_OTAFlow_ManuallyForceFailed;
                }
                if (actionErrorCode != Constant.ErrorCode.Success)
                {
                    OTAService.Instance.otaFailedStep = 2;
                    return actionErrorCode;
                }
                actionErrorCode = OTAFlow_GetFlashID();
                if (OTAService.Instance.otaForceFailedStep == 3)
                {
                    actionErrorCode = Constant.ErrorCode.Fail_OTAFlow_ManuallyForceFailed;
                }
                if (actionErrorCode != Constant.ErrorCode.Success)
                {
                    OTAService.Instance.otaFailedStep = 3;
                    return actionErrorCode;
                }
                actionErrorCode = OTAFlow_DisableWriteProtect();
                if (OTAService.Instance.otaForceFailedStep == 4)
                {
                    actionErrorCode = Constant.ErrorCode.Fail_OTAFlow_ManuallyForceFailed;
                }
                if (actionErrorCode != Constant.ErrorCode.Success)
                {
                    OTAService.Instance.otaFailedStep = 4;
                    return actionErrorCode;
                }
                actionErrorCode = OTAFlow_ExtraAction();
                if (OTAService.Instance.otaForceFailedStep == 5)
                {
                    actionErrorCode = Constant.ErrorCode.Fail_OTAFlow_ManuallyForceFailed;
                }
                if (actionErrorCode != Constant.ErrorCode.Success)
                {
                    OTAService.Instance.otaFailedStep = 5;
                    return actionErrorCode;
                }
            }
            
            byte ispCount = 0;
            const byte ispTime = 3;
            // Each pass runs ClearData and, only if it succeeded, CheckClearResult; a failed check
            // sends the next pass back to ClearData.
            for (; ispCount < ispTime;)
            {
                actionErrorCode = OTAFlow_ClearData();
                // A forced failure at step 6, 7 or 8 returns at once, skipping ExitISP, unlike
                // real clear or program errors.
                if(OTAService.Instance.otaForceFailedStep == 6)
                {
                    OTAService.Instance.otaFailedStep = 6;
                    return Constant.ErrorCode.Fail_OTAFlow_ManuallyForceFailed;
                }
                if (actionErrorCode == Constant.ErrorCode.Success)
                {
                    actionErrorCode = OTAFlow_CheckClearResult();
                    if (OTAService.Instance.otaForceFailedStep == 7)
                    {
                        OTAService.Instance.otaFailedStep = 7;
                        return Constant.ErrorCode.Fail_OTAFlow_ManuallyForceFailed;
                    }
                    if (actionErrorCode != Constant.ErrorCode.Success)
                    {
                        ispCount++;
                        continue;
                    }
                    ispCount = 0;
                    break;
                }
                // The counter is incremented inside the interpolated string: three ClearData
                // failures log 1, 2, 3 and leave ispCount at 3, ending the loop.
                Logger.Debug($"[ISP_Flow] Clear Data Failed {ispCount += 1}");
            }
            // Running out of retries does not stop the flow; the last clear error is kept in
            // retErrorCode and programming still runs.
            if (ispCount >= ispTime)
            {
                Logger.Debug("[ISP_Flow] Will Continue ISP Flow With Clear Data Error!!");
                retErrorCode = actionErrorCode;
            }
            for (ispCount = 0; ispCount < ispTime;)
            {
                actionErrorCode = OTAFlow_ProgramData();
                if (OTAService.Instance.otaForceFailedStep == 8)
                {
                    OTAService.Instance.otaFailedStep = 8;
                    return Constant.ErrorCode.Fail_OTAFlow_ManuallyForceFailed;
                }
                if (actionErrorCode == Constant.ErrorCode.Success)
                {
                    ispCount = 0;
                    // A successful write overwrites any error kept from clearing, so a clear
                    // failure followed by a good write ends with Success.
                    retErrorCode = Constant.ErrorCode.Success;
                    break;
                }
                Logger.Debug($"[ISP_Flow] Program Data Failed {ispCount += 1}");
            }
            if (ispCount >= ispTime)
            {
                Logger.Debug("[ISP_Flow] Will Continue ISP Flow With Program Data Error!!");
                // The clear error takes precedence: clearing failing with A and programming
                // failing with B gives A; with clearing fine, B is returned.
                retErrorCode = retErrorCode == Constant.ErrorCode.Success ? actionErrorCode : retErrorCode;
            }
            actionErrorCode = OTAFlow_ExitISP();
            if (OTAService.Instance.otaForceFailedStep == 9)
            {
                actionErrorCode = Constant.ErrorCode.Fail_OTAFlow_ManuallyForceFailed;
            }
            // An exit failure is reported, with step 9 recorded, only when nothing failed earlier;
            // otherwise it is ignored and ActionAfterExitISP still runs.
            if (actionErrorCode != Constant.ErrorCode.Success && retErrorCode == Constant.ErrorCode.Success)
            {
                OTAService.Instance.otaFailedStep = 9;
                return actionErrorCode;
            }
            actionErrorCode = OTAFlow_ActionAfterExitISP();
            if (OTAService.Instance.otaForceFailedStep == 10)
            {
                actionErrorCode = Constant.ErrorCode.Fail_OTAFlow_ManuallyForceFailed;
            }
            if (actionErrorCode != Constant.ErrorCode.Success && retErrorCode == Constant.ErrorCode.Success)
            {
                OTAService.Instance.otaFailedStep = 10;
                return actionErrorCode;
            }

            // Either Success or the kept clear or program error; otaFailedStep is not set for
            // those unforced errors.
            return retErrorCode;
        }
    }
}
