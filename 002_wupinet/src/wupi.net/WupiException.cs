using System;


namespace WupiEngine
{
	
	// Summary:
	//     Represents the type of exceptions thrown by WupiEngine.
	//     
	public class WupiException : System.Exception
	{
		
		// Summary:
		//     The licenses causing the exceptions
		protected License[] _Lics;

		// Summary:
		//     A list of errors.
		protected int[]		_ErrorCodes;
		
		// Summary:
		//     A list of detailed error messages.
		protected string[] 	_Messages;
		
		
		// Summary:
		//     Access to error causing licenses
		public License[] Lics
		{
			get
			{
				return _Lics;
			}
		}

		// Summary:
		//     Access to error codes as an attribute
		public int[] ErrorCodes
		{
			get
			{
				return _ErrorCodes;
			}
		}

		// Summary:
		//     Access to error messsage as an attribute
		public string[] Messages
		{
			get
			{
				return _Messages;
			}
		}



		// Summary:
		//     Initializes a new instance of the WupiEngine.WupiException class with the specified licenses, ErrorCodes and error messages.
		public WupiException (License[] Lics, int[] ErrorCodes, string[] Messages) : base (Messages[0])
		{
			// The arrays are kept by reference, not copied, so the caller's later changes show
			// through these properties, and the copy constructor shares them too. The base message
			// is Messages[0], so Messages must be non-null and non-empty.
			_Lics = Lics;
			_ErrorCodes = ErrorCodes;
			_Messages = Messages;
		}

		// Summary:
		//     Initializes a new instance of the WupiEngine.WupiException from a given WupiEngine.WupiException instance.
		public WupiException(WupiException wxcpt) : this (wxcpt.Lics, wxcpt.ErrorCodes, wxcpt.Messages)
		{
		}
	}
}
