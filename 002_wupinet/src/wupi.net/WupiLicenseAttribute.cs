using System;


namespace WupiEngine
{
    // Summary:
	//     Provides optional attributes for a WupiLicense-object constructor.
	public class WupiLicenseAttribute : Attribute 
	{
	    // Summary:
    	//     Sets the encryption option automatically
		public bool Encryption = true;


		// Summary:
		//     Sets the decryption option automatically
		public bool AutomaticDecryption = true;
		
		// Summary:
		//     Sets the licenselist automatically.
		public int LicenseListIndex = -1;
		
		// Summary:
		//     Initializes a new instance of the WupiEngine.WupiLicenseAttribute class with default values.
		public WupiLicenseAttribute()
		{
			// use defaults
		}

		// Summary:
		//     Initializes a new instance of the WupiEngine.WupiLicenseAttribute class and sets the WupiEngine.WupiLicenseAttribute.Encryption property with the specified encryption option.
		public WupiLicenseAttribute(bool Encryption)
		{
			// AutomaticDecryption and LicenseListIndex keep their defaults of true and -1.
			this.Encryption = Encryption;
		}
		
		// Summary:
		//     Initializes a new instance of the WupiEngine.WupiLicenseAttribute class and sets the WupiEngine.WupiLicenseAttribute.Encryption and WupiEngine.WupiLicenseAttribute.AutomaticDecryption property with the specified encryption and decryption options.
		public WupiLicenseAttribute(bool Encryption, bool AutomaticDecryption)
		{
			this.Encryption = Encryption;
			this.AutomaticDecryption = AutomaticDecryption;
		}
		
		// Summary:
		//     Initializes a new instance of the WupiEngine.WupiLicenseAttribute class and sets the WupiEngine.WupiLicenseAttribute.LicenseListIndex property with the specified list index.
		public WupiLicenseAttribute(int LicenseListIndex)
		{
			// Encryption and AutomaticDecryption stay true here. No constructor takes an index
			// together with the flags, but all three public fields can also be set as named
			// arguments where the attribute is applied.
			this.LicenseListIndex = LicenseListIndex;
		}
	}
}
