/*
 * Runtime support for code contract checks. Assume, Requires and Ensures each test a condition
 * and, when it is false, pass the matching ContractFailureKind to RaiseContractFailed. That method
 * raises the framework's contract-failed event through ContractHelper. It then throws
 * ContractFailureException with the returned display message, unless the event reports that the
 * failure was handled.
 */
using System;
using System.Diagnostics.Contracts.Internal;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security;

namespace System.Diagnostics.Contracts
{
    static internal class __ContractsRuntime
    {
        /// <summary>
        /// ThreadStatic gives each thread its own copy of this counter, starting at zero.
        /// </summary>
        [ThreadStatic]
        internal static int ContractDepth;

        internal static void RaiseContractFailed(ContractFailureKind failureKind, String msg, String conditionTxt, Exception innerException)
        {
            String displayMessage = ContractHelper.RaiseContractFailedEvent(failureKind, msg, conditionTxt, innerException);

            // A null display message means an event handler marked the failure as handled, so no
            // exception is thrown and execution continues.
            if (displayMessage != null)
                ThrowContractFailure(failureKind, displayMessage, msg, conditionTxt, innerException);
        }

        internal static void ThrowContractFailure(ContractFailureKind kind, string displayMessage, string userMessage, string conditionText, Exception innerException)
        {
            throw new ContractFailureException(kind, displayMessage, userMessage, conditionText, innerException);
        }

        /// <summary>
        /// DebuggerNonUserCode lets the debugger step over these checks, and the reliability
        /// contract declares that they do not corrupt state but may fail.
        /// </summary>
        [DebuggerNonUserCode]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        internal static void Assume(bool condition, String userMessage, String conditionText)
        {
            if (!condition)
                RaiseContractFailed(ContractFailureKind.Assume, userMessage, conditionText, null);

            return;
        }

        [DebuggerNonUserCode]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        internal static void Requires(bool condition, String userMessage, String conditionText)
        {
            if (!condition)
                RaiseContractFailed(ContractFailureKind.Precondition, userMessage, conditionText, null);
        }

        [DebuggerNonUserCode]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        internal static void Ensures(bool condition, String userMessage, String conditionText)
        {
            if (!condition)
                RaiseContractFailed(ContractFailureKind.Postcondition, userMessage, conditionText, null);
        }

        [Serializable]
        private sealed class ContractFailureException : Exception
        {
            private readonly ContractFailureKind _Kind;
            private readonly String _UserMessage;
            private readonly String _Condition;

            /// <summary>
            /// The display message becomes the exception's Message, while the user message and
            /// condition text are kept separately in private fields.
            /// </summary>
            public ContractFailureException(ContractFailureKind kind, String displayMessage, String userMessage, String conditionText, Exception innerException)
                :
                base(displayMessage, innerException)
            {
                _Kind = kind;
                _UserMessage = userMessage;
                _Condition = conditionText;
            }

            /// <summary>
            /// Serialization constructor whose keys must stay in step with those written by
            /// GetObjectData.
            /// </summary>
            private ContractFailureException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
                _Kind = (ContractFailureKind)info.GetInt32("Kind");
                _UserMessage = info.GetString("UserMessage");
                _Condition = info.GetString("Condition");
            }

            [SecurityCritical]
            public override void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                base.GetObjectData(info, context);
                info.AddValue("Kind", _Kind);
                info.AddValue("UserMessage", _UserMessage);
                info.AddValue("Condition", _Condition);
            }
        }
    }
}
