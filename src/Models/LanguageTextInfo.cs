/*
 * Serializable data holder with MsgText, Cn, En and Msgid, each a virtual property over a private
 * field.
 */
using System;

namespace iconfig.Models
{
    [Serializable]
    public class LanguageTextInfo
    {
        #region Member Variables

        /// <summary>
        /// Each new instance starts with a fresh GUID string, so unset MsgText values differ
        /// between instances.
        /// </summary>
        private string m_MsgText = System.Guid.NewGuid().ToString();
        private string m_Cn;
        private string m_En;
        private long m_Msgid = 0;

        #endregion
        #region Public Properties

        public virtual string MsgText
        {
            get { return m_MsgText; }
            set { m_MsgText = value; }
        }

        public virtual string Cn
        {
            get { return m_Cn; }
            set { m_Cn = value; }
        }

        public virtual string En
        {
            get { return m_En; }
            set { m_En = value; }
        }

        public virtual long Msgid
        {
            get { return m_Msgid; }
            set { m_Msgid = value; }
        }

        #endregion


    }

}
