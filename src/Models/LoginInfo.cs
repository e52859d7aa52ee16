/*
 * Serializable holder of an Id and a Password as virtual properties; Id starts at 0 and Password
 * at null.
 */
using System;

namespace iconfig.Models
{
    [Serializable]
    public class LoginInfo
    {
        #region Member Variables

        private long m_Id = 0;
        private string m_Password;

        #endregion
        #region Public Properties

        public virtual long Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public virtual string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        #endregion
    }

}
