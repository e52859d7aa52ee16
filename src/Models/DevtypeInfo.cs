/*
 * Holds one device-type record as a serializable object: an Id plus three strings. The constructor
 * sets Id to 0, as the field initializer already does, and each virtual property reads or writes
 * its backing field.
 */
using System;

namespace iconfig.Models
{
	[Serializable]
	public class DevtypeInfo
	{
		private long				m_Id = 0;
		private string				m_Dtype;
		private string				m_Dcode;
		private string				m_Dfunction;



		public DevtypeInfo()
		{
			this.Id = 0;
		}

		public virtual long Id
		{
			get { return m_Id; }
			set { m_Id = value; }
		}
		public virtual string Dtype
		{
			get { return m_Dtype; }
			set { m_Dtype = value; }
		}
		public virtual string Dcode
		{
			get { return m_Dcode; }
			set { m_Dcode = value; }
		}
		public virtual string Dfunction
		{
			get { return m_Dfunction; }
			set { m_Dfunction = value; }
		}

	} // End of DevtypeInfo
} // namespace iconfig.Models
