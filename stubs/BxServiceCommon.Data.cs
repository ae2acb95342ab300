// Stand-in for the outside assembly BxServiceCommon.Data: plain data types with only the members PeltaLio uses.
using System;
using System.Collections.Generic;

namespace BxServiceCommon.Data
{
	public class AdminInfo
	{
		public string ApplicationName { get; set; }
		public string DecimalSeparator { get; set; }
		public int QuantityDigits { get; set; }
		public int ServerVersionBuild { get; set; }
		public int ServerVersionMajor { get; set; }
		public int ServerVersionMinor { get; set; }
		public int ServerVersionRevision { get; set; }
		public string ThousandSeparator { get; set; }
	}

	public class CustomizationData
	{
		public List<AppLogicBaseCustomization.PageCustomizationInfo> Pages { get; set; } = new List<AppLogicBaseCustomization.PageCustomizationInfo>();
	}

	public class UserPrintingRequest
	{
	}

	public class UserPrintingResults
	{
	}

	public class UserQueryRequest
	{
	}

	public class UserQueryResults
	{
	}
}
