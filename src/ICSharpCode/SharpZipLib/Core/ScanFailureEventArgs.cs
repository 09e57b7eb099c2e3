using System;

namespace ICSharpCode.SharpZipLib.Core
{
	public class ScanFailureEventArgs
	{
		public ScanFailureEventArgs(string name, Exception e)
		{
			name_ = name;
			exception_ = e;
			// ContinueRunning starts true. A handler can set it to false, and the value is only
			// stored here.
			continueRunning_ = true;
		}
		
		public string Name
		{
			get { return name_; }
		}
		
		public Exception Exception
		{
			get { return exception_; }
		}
		
		public bool ContinueRunning
		{
			get { return continueRunning_; }
			set { continueRunning_ = value; }
		}
		
		#region Instance Fields
		string name_;
		Exception exception_;
		bool continueRunning_;
		#endregion
	}
}
