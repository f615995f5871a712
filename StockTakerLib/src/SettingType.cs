namespace StockTaker
{
	/// <summary>
	/// The components a licence unlocks and a handheld can start in.
	/// </summary>
	public enum ComponentType
	{
		STOCKTAKER,
		STOCKRECEIVER
	}

	/// <summary>
	/// The settings of StockTaker.ini, one a line as Name~value.
	/// </summary>
	public enum SettingType
	{
		StockTakeBackUp,
		TransactionPath,
		LicenceKey,
		FacilityId,
		FacilityDesc,
		HHTFilePrefix,
		WebServiceUrl,
		KioskMode,
		CacheMode,
		ZeroFeature,
		SingleScan,
		AllowStockListReset,
		DefaultStart,
		QtyWarning,
		AdminPw
	}
}
