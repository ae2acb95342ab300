/*
 * Declares a screen contract that shows an operation and a parameter and edits a string value;
 * setting and reading it both take an OperationParameterType, and SetValue also takes a list of
 * valid values.
 */
using System.Collections.Generic;
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IQCParameterValueScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices
    {
		void SetOperationField(Operation operation);
		void SetParameterField(OperationParameter parameter);
		void CloseScreen();
		void SetValue(string value, OperationParameterType type, List<OperationParameterValidValue> validValues);
		string GetValue(OperationParameterType type);
		string GetText(OperationParameterType type);
    }
}
