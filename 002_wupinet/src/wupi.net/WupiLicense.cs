using System;

namespace WupiEngine
{
	// Summary:
	//     Represents the types of copy protection solution.
	public enum LicenseType
	{
	    // Summary:
	    //     Used if no license is valid or the license doesn't match to a defined copy protection system.
        None        = 0,

        // Summary:
        //     Used if WibuKey is the actual valid copy protection solution.
        WibuKey     = 256,
        
        // Summary:
        //     Used if  CodeMeter  is the actual valid copy protection solution.
        CodeMeter   = 512,

        // Summary:
        //     Used if  CodeMeter Activation is the actual valid copy protection solution.
        CodeMeterAct = 1024,
	}
	
	// Summary:
	//     Represents the class used for license specification
	public class License
	{
		// Summary:
	    //     Indicates the firm code of the license.
		public uint FirmCode;
	
		// Summary:
	    //     Indicates the unique number of the product, the ProductCode will be issued by the vendor.
		public uint ProductCode;
	
		// Summary:
	    //     Indicates the featuremap, we recommend to not use it, the Encryption and decryption function use internally different functionality's.
		public uint FeatureCode;

		// Summary:
	    //     Indicates the version of the assigned driver. Bit 31...16 major and Bit 15...0 minor 
		public uint MinimumDriverVersion;

		/// <summary>
		/// This is recomputed from MinimumDriverVersion on every read and holds no state of its
		/// own.
		/// </summary>
		public Version MinDriverVersion
        {
            get
            {
                // The upper 16 bits give the major part and the lower 16 the minor part, so
                // 0x00060014 yields 6.20. Masking keeps both parts within 0..65535, so the int
                // casts never go negative.
                return new Version( (int) ( ( MinimumDriverVersion >> 16 ) & 0xffff ), (int) ( MinimumDriverVersion & 0xffff ) );
            }
        }
        
        
        public string CpsName
        {
            get
            {
                // None, and any value outside the three named members, give "unknown".
                switch ( UsedCopyProtectionSystem )
                {
                    case LicenseType.CodeMeter:
                        return "CodeMeter";
                    case LicenseType.CodeMeterAct:
                        return "CodeMeterAct";
                    case LicenseType.WibuKey:
                        return "WibuKey";
                    default:
                        return "unknown";
                }
            }
        }
	
		// Summary:
	    //     Indicates the used copyprotection system at the actual calling time. This value shouldn't be set by the user.
		public LicenseType UsedCopyProtectionSystem = LicenseType.CodeMeter;
		
				
		// Summary:
	    //     Initializes a new instance of the WupiEngine.License class with default values.
		public License ()
		{
			
		}

        // Summary:
    	//     Initializes a new instance of the WupiEngine.License class with the specified license type, firmcode, productccode, featurecode and minimum driverversion.
		public License (LicenseType LicType, uint FirmCode, uint ProductCode, uint FeatureCode, uint MinimumDriverVersion)
		{
			this.UsedCopyProtectionSystem = LicType;
			this.FirmCode = FirmCode;
			this.ProductCode = ProductCode;
			this.FeatureCode = FeatureCode;
			this.MinimumDriverVersion = MinimumDriverVersion;
		}
		
		// Summary:
	    //     Initializes a new instance of the WupiEngine.License from given License.
		public License (License Lic)
		{
			// This copies all five fields. A field added to License must be copied here as well,
			// or Clone will drop it.
			this.UsedCopyProtectionSystem = Lic.UsedCopyProtectionSystem;
			this.FirmCode = Lic.FirmCode;
			this.ProductCode = Lic.ProductCode;
			this.FeatureCode = Lic.FeatureCode;
			this.MinimumDriverVersion = Lic.MinimumDriverVersion;
		}
		
		public License Clone()
		{
			return new License(this);
		}
		
		public override string ToString()
		{
		    // The text starts with a newline. FeatureCode is appended only when nonzero, in
		    // decimal and hex. For example, 255 gives " FeatureCode 255 (0xff)".
		    string a = String.Format("\n{0} {1}:{2}", CpsName, FirmCode, ProductCode);
		    if (FeatureCode != 0)
		    {
		        a += " FeatureCode " + FeatureCode.ToString() + " (0x" + FeatureCode.ToString("x") + ")";
		    }
		    
		    return a;
		}
	}
}
