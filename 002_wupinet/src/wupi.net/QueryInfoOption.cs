namespace WupiEngine
{
	// Summary:
	//     Specifies the types of information that can be queried for a license.
	public enum QueryInfoOption
	{
		
		// Summary:
		//     Reads the unit counter from CmContainers.
		UnitCounter,
		
		// Summary:
		//     Reads the expirationtime restriction from CmLicenses.
		ExpirationTime,
		
		// Summary:
		//     Reads the activation time restriction from CmLicenses.
		ActivationTime,
		
		// Summary:
		//     Reads the featuremap from CmLicenses.
		FeatureMap,
		
		// Summary:
		//     Reads the boxmask from CmLicenses.
		BoxMask,
		
		// Summary:
		//     Reads the serialnumber from CmContainers.
		BoxSerial,
		
		// Summary:
		//     Reads the firmcode from CmLicenses.
		FirmCode,
		
		// Summary:
		//     Reads the productcode from CmLicenses.
		ProductCode,
		
		// Summary:
		//     Reads the usage period restriction from CmLicenses.
		UsagePeriod,
		
		// Summary:
		//     Reads the used copy protection system.
		CopyProtectionSystem,

		// Summary:
		//     Reads the maintenance period start restriction from CmLicenses.
		MaintenancePeriodStart = 11,

		// Summary:
		//     Reads the maintenance period end restriction from CmLicenses.
		MaintenancePeriodEnd
		
	}
}
