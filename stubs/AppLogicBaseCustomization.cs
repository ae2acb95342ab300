// Stand-in for the outside customization engine AppLogicBaseCustomization: a plain customization manager that serves
// the pages, protected fields and event results of the CustomizationData it downloads, and reads [CustomExposedProperty] members.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BxServiceCommon.Data;

namespace AppLogicBaseCustomization
{
	[AttributeUsage(AttributeTargets.Property)]
	public class CustomExposedPropertyAttribute : Attribute
	{
		public string Name { get; private set; }
		public string Scope { get; private set; }

		public CustomExposedPropertyAttribute(string name) : this(name, null) { }

		public CustomExposedPropertyAttribute(string name, string scope)
		{
			Name = name;
			Scope = scope;
		}
	}

	public enum CustomizationEventResultType { ERROR, ERROR_MB, INFO, INFO_MB, OK, WARN, WARN_MB, YESNO_MB }

	public class CustomizationEventResult
	{
		public string Message { get; set; }
		public CustomizationEventResultType ResultType { get; set; }
	}

	public class CustomFieldInfo
	{
		public string FieldName { get; set; }
		public bool IsProtected { get; set; }
		public string DefaultValue { get; set; }
	}

	public class PageCustomizationInfo
	{
		public string ScreenID { get; set; }
		public List<CustomFieldInfo> CustomFields { get; set; } = new List<CustomFieldInfo>();
		public Dictionary<string, CustomizationEventResult> Events { get; set; } = new Dictionary<string, CustomizationEventResult>();
		public Dictionary<string, List<string>> DataRepeaterEvents { get; set; } = new Dictionary<string, List<string>>();
	}

	public interface ICustomServiceFunctions
	{
		CustomizationData GetCustomizationDataFromServer();
		UserQueryResults ExecuteUserQuery(UserQueryRequest uqparams);
	}

	public interface ICustomServicePrinting
	{
		UserPrintingResults UserPrinting(UserPrintingRequest printData);
	}

	public interface IMScreenCustomizationServices
	{
		Dictionary<string, object> Customization_GetFieldValues();
		void SetupCustomization(PageCustomizationInfo pInfo, IMScreenCustomizationEvents events);
	}

	public interface IMScreenCustomizationEvents
	{
		Dictionary<string, object> ProtectedFields { get; set; }
		Dictionary<string, object> Customization_GetALObjectValues(string screenID);
		bool Customization_Event(string screenID, string eventName, IMScreenCustomizationServices targetScreen, Action innerDelegate = null);
		List<string> Customization_InternalDataRepeaterEvent(string screenID, string eventName);
	}

	public class CustomizationManager
	{
		private readonly ICustomServiceFunctions myServiceFunctions;
		private CustomizationData myData = new CustomizationData();

		public CustomizationManager(ICustomServiceFunctions serviceFunctions, string applicationName, bool debugMode)
		{
			myServiceFunctions = serviceFunctions;
		}

		public void DownloadCustomizationData()
		{
			myData = myServiceFunctions.GetCustomizationDataFromServer() ?? new CustomizationData();
		}

		public PageCustomizationInfo GetCustomizationForPage(string screenID)
		{
			return myData.Pages.FirstOrDefault(p => p.ScreenID == screenID) ?? new PageCustomizationInfo { ScreenID = screenID };
		}

		public CustomizationEventResult HandleCustomizationEvent(PageCustomizationInfo pageInfo, string eventName, IMScreenCustomizationServices screen, IMScreenCustomizationEvents events, IMScreenCustomizationServices targetScreen)
		{
			CustomizationEventResult result;
			return pageInfo.Events.TryGetValue(eventName, out result) ? result : null;
		}

		public List<string> HandleDataRepeaterInternalCustomizationEvent(PageCustomizationInfo pageInfo, string eventName, IMScreenCustomizationServices screen, IMScreenCustomizationEvents events)
		{
			List<string> result;
			return pageInfo.DataRepeaterEvents.TryGetValue(eventName, out result) ? result : null;
		}

		public Dictionary<string, object> GetALObjectValuesByAttributes(object[] alObjects, string screenID)
		{
			var values = new Dictionary<string, object>();
			foreach (object o in alObjects)
			{
				foreach (PropertyInfo p in o.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					var a = p.GetCustomAttribute<CustomExposedPropertyAttribute>();
					if (a != null && (a.Scope == null || a.Scope == "*" || a.Scope == screenID))
						values[a.Name] = p.GetValue(o);
				}
			}
			return values;
		}
	}
}
