using System;


namespace WupiEngine
{
	
	// Summary:
	//     Summarizes possible errors
	public class Errors
	{

        // Summary:
        //     No error occurred and the operation was executed successfully.
        public const int NoError                     =  0;

        // Summary:
        //     The given license list is empty.
        public const int NoDefaultLicense            = -1;
        
        // Summary:
        //     The provided license list is no instance of License or has invalid elements.
        public const int InvalidLicenseList          = -2;
        
        // Summary:
        //     The license was not allocated previously for encryption or decryption.
        public const int LicenseNotAllocated         = -3;
        
        // Summary:
        //     No specified license was found - remote or local (on your computer).
        public const int LicenseNotFound             = -4;
        
        // Summary:
        //     At least one provided parameter is DBNull or not appropriate.
        public const int InvalidParameter            = -5;
        
        // Summary:
        //     The current licensee type doesn't allow this function.
        public const int NotEnoughUnits              = -6;
        
        // Summary:
        //     License information doesn't exist.
        public const int InfoNotAvailable            = -7;

        // Summary:
        //     This already published function will come.
        public const int NotImplementedYet           = -8;


        // Summary:
        //     Initializes a new instance of the WupiEngine.Errors class
		private Errors()
		{
		}

	}
}
