/*
 * Holds one channel name paired with one protocol name as a serializable record, each read and
 * written through its own property.
 */
using System;

namespace iconfig.Models
{
    /// <summary>
    /// 通道与协议关系   2015年4月17日15:01:06
    /// </summary>
    [Serializable]
    public class Channel_protocolInfo
    {

        #region  ********** 成员变量 **********
        /// <summary>
        /// Runtime serialization of a [Serializable] type stores these private fields, so renaming
        /// them changes the serialized form.
        /// </summary>
        private string m_Channel_name;
        private string m_Protocol_name;
        #endregion

        #region  ********** 构造方法 **********


        /// <summary>
        /// 构造方法
        /// </summary>
        public Channel_protocolInfo()
        {

        }
        #endregion

        #region  ********** 属性 **********

        /// <summary>
        /// 通道名称
        /// </summary>
        public virtual string Channel_name
        {
            get
            {
                return m_Channel_name;
            }

            set
            {
                // Stores the value as given, so null or empty names are accepted.
                m_Channel_name = value;
            }
        }

        /// <summary>
        /// 协议名称
        /// </summary>
        public virtual string Protocol_name
        {
            get
            {
                return m_Protocol_name;
            }

            set
            {
                // Set independently of Channel_name, in any order.
                m_Protocol_name = value;
            }
        }
        #endregion
    }
}
