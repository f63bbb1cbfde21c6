/*
 * Wraps DrcApp posting and sending of messages with optional trace logging. A single AQTasks is
 * created lazily through AQTasksAccess. Each call first hands the message to DrcApp and only then
 * decides whether to log. A trace line is written only when the PostMessage or SendMessage
 * category is enabled and, if a specific category is passed, that category is enabled too.
 */
using System;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

using DradeZa.Drc;
using DradeZa.Drc.Data;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;




namespace SyreDor.Class
{
    //*******************************************************************
    public class AQTasksAccess
    {
        private static AQTasks m_Instance = null;
        /// <summary>
        /// Created on first read; later reads return the same object.
        /// </summary>
        public static AQTasks Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new AQTasks();
                return m_Instance;
            }
        }

       
    }

    public class AQTasks
    {
        public AQTasks()
        {
        }

        /// <summary>
        /// The post happens whatever the debug settings are. When logging runs, owner is
        /// dereferenced for its type, so it must not be null then. Example: with PostMessage
        /// enabled and category None, the line is written; with category Timer (assumed for
        /// illustration) it is written only if Timer is also enabled.
        /// </summary>
        public void AQPostMessage(string messName, Int64 cmd, Int64 param, Object data, Object sender, DrcCmd taskMode,
            string methodName, Object owner, DebugCategory category = DebugCategory.None)
        {
            string cs;

            DrcApp.PostMess(messName, cmd, param, data, sender, taskMode);

            // Debug informations
            if (AQDebugAccess.Instance.IsDebugEnabled(DebugCategory.PostMessage))
            {
                if (category != DebugCategory.None)
                {
                    if (AQDebugAccess.Instance.IsDebugEnabled(category))
                    {
                        cs = string.Format("**** POSTMESS : {0} {1} {2}",
                            messName, owner.GetType(), methodName);
                        DrcApp.Log(cs);
                    }
                }
                else
                {
                    cs = string.Format("**** POSTMESS : {0} {1} {2}",
                        messName, owner.GetType(), methodName);
                    DrcApp.Log(cs);
                }
            }
        }

        /// <summary>
        /// Short form: posted with the normal task mode, the sender standing as owner in the log.
        /// </summary>
        public void AQPostMessage(string messName, Int64 cmd, Int64 param, Object data, Object sender = null)
        {
            // Uses messName in place of a method name and falls back to this AQTasks instance as
            // owner, so owner is never null here.
            AQPostMessage(messName, cmd, param, data, sender, DrcCmd.Normal, messName, sender ?? this);
        }

        /// <summary>
        /// Same gating as AQPostMessage but keyed on the SendMessage category; the trace line omits
        /// the message name.
        /// </summary>
        public void AQSendMessage(string messName, Int64 cmd, Int64 param, Object data, Object sender, 
            string methodName, Object owner, DebugCategory category = DebugCategory.None)
        {
            string cs;

            DrcApp.SendMess(messName, cmd, param, data, sender);

            if (AQDebugAccess.Instance.IsDebugEnabled(DebugCategory.SendMessage))
            {
                if (category != DebugCategory.None)
                {
                    if (AQDebugAccess.Instance.IsDebugEnabled(category))
                    {
                        cs = string.Format("**** SENDMESS : {0} {1}",
                            owner.GetType(), methodName);
                        DrcApp.Log(cs);
                    }
                }
                else
                {
                    cs = string.Format("**** SENDMESS : {0} {1}",
                        owner.GetType(), methodName);
                    DrcApp.Log(cs);
                }
            }
        }
    }
}
