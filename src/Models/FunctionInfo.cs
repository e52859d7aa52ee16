/*
 * Holds one function record, an Id plus two strings, as a serializable object; the virtual
 * properties read and write backing fields, and Id starts at 0.
 */
using System;

namespace iconfig.Models
{
	[Serializable]
	public class FunctionInfo
	{
		private long				m_Id = 0;
		private string				m_Fcode;
		private string				m_Fname;



		public FunctionInfo()
		{
			this.Id = 0;
		}

		public virtual long Id
		{
			get { return m_Id; }
			set { m_Id = value; }
		}
		public virtual string Fcode
		{
			get { return m_Fcode; }
			set { m_Fcode = value; }
		}
		public virtual string Fname
		{
			get { return m_Fname; }
			set { m_Fname = value; }
		}

	} // End of FunctionInfo
} // namespace iconfig.Models
