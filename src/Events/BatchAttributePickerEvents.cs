/*
 * Handles the events of a screen that edits one batch attribute of the selected serial batch.
 * OnLoad fills the screen from AL: the booking, product, batch number and quantity, then the
 * attribute's name, required flag and current value, read from whichever typed field its
 * WMSAttributeConvertor selects. OnSetSelectedItem stores a list pick in
 * AL.SelectedBatchAttributeValidValue. OnSetPressed reads the screen value, rejects an empty
 * required value, writes the value into matching entries of AL.SelectedBatchAttributes and closes
 * the screen. Exceptions are passed to UI.HandleException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppLogicBaseInterfaces;
using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
	public class BatchAttributePickerEvents : EventsBase, EventInterfaces.IBatchAttributePickerEvents
	{
		/// <summary>
		/// Casts the base screen to this interface on each read; the cast holds because the
		/// constructor only accepts this type.
		/// </summary>
		protected new Screens.IBatchAttributePickerScreen Screen { get { return (Screens.IBatchAttributePickerScreen)base.Screen; } }

		public BatchAttributePickerEvents(Screens.IBatchAttributePickerScreen screen)
		: base(screen)
		{
		}

		public override void OnLoad()
		{
			try
			{
				base.OnLoad();
				// A list item picked for an earlier attribute is not this attribute's pick.
				AL.SelectedBatchAttributeValidValue = null;

				Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();

				Screen.SetInformationTextBoxes(AL.CurrentPDCBooking);
				Screen.SetItemText(AL.SerialBatchPickerCurrentProduct);

				Screen.SetBatchNumber(AL.SelectedPDCSerialBatch.SerialBatchNumber);
				Screen.SetQuantity(AL.SelectedPDCSerialBatch.Quantity);

				Screen.SetIsRequired(AL.SelectedBatchAttribute.IsRequired);
				Screen.SetAttributeName(AL.SelectedBatchAttribute.AttributeName);

				// Each convertor shows a different typed field; a convertor not listed here leaves
				// the value area unset.
				switch (AL.SelectedBatchAttribute.WMSAttributeConvertor)
				{
					case BatchAttributeTypeWMSConvertor.Date:
						Screen.SetAttributeValue(AL.SelectedBatchAttribute.DateTimeValue, AL.SelectedBatchAttribute.WMSAttributeConvertor);
						break;
					case BatchAttributeTypeWMSConvertor.Decimal:
						Screen.SetAttributeValue(AL.SelectedBatchAttribute.DoubleValue, AL.SelectedBatchAttribute.WMSAttributeConvertor);
						break;
					case BatchAttributeTypeWMSConvertor.Integer:
						Screen.SetAttributeValue(AL.SelectedBatchAttribute.IntValue, AL.SelectedBatchAttribute.WMSAttributeConvertor);
						break;
					case BatchAttributeTypeWMSConvertor.String:
						Screen.SetAttributeValue(AL.SelectedBatchAttribute.StringValue, AL.SelectedBatchAttribute.WMSAttributeConvertor);
						break;
					case BatchAttributeTypeWMSConvertor.List:
						if (AL.SelectedBatchAttribute.ValidValues != null)
						{
							Screen.SetListDataSource(AL.SelectedBatchAttribute.ValidValues);
							// Picks the first valid value whose Value equals StringValue, or null
							// when none does. With values A and B and StringValue "B", B is
							// preselected; with StringValue "C", nothing is selected and no value
							// is set.
							BatchAttributeValidValue selectedValidValue = AL.SelectedBatchAttribute.ValidValues.Count(x => x.Value == AL.SelectedBatchAttribute.StringValue) == 0 ? null : AL.SelectedBatchAttribute.ValidValues.First(x => x.Value == AL.SelectedBatchAttribute.StringValue);
							if (selectedValidValue != null)
							{
								Screen.SetSelectedListItem(selectedValidValue);
								Screen.SetAttributeValue(AL.SelectedBatchAttribute.StringValue, AL.SelectedBatchAttribute.WMSAttributeConvertor);
							}
						}
						break;
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		public override void OnUnload()
		{
			try
			{
				base.OnUnload();
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		public void OnCancelPressed()
		{
			Screen.CloseScreen();
		}

		public void OnSetPressed()
		{
			try
			{
				// In View mode nothing is validated or written, and the screen just closes.
				if (AL.CurrentPDCBookingBookingMode != BookingMode.View)
				{
					object value = Screen.GetAttributeValue();

					// For a required attribute, a list pick with an empty Key also counts as
					// missing, even if the screen returned text.
					if (AL.SelectedBatchAttribute.IsRequired && (string.IsNullOrEmpty(Convert.ToString(value)) || (AL.SelectedBatchAttributeValidValue != null && string.IsNullOrEmpty(AL.SelectedBatchAttributeValidValue.Key))))
					{
						ShowErrorMessage("BatchAttributeValueNotSet", AL.SelectedBatchAttribute.AttributeName);
						return;
					}
					
					// Matches on WMSAttributeCode, so every entry with that code is updated, not
					// only the selected object.
					foreach (BatchAttribute attr in AL.SelectedBatchAttributes)
					{
						if (attr.WMSAttributeCode == AL.SelectedBatchAttribute.WMSAttributeCode)
						{
							switch (attr.WMSAttributeConvertor)
							{
								case BatchAttributeTypeWMSConvertor.Date:
									attr.DateTimeValue = Convert.ToDateTime(value);
									break;
								case BatchAttributeTypeWMSConvertor.Decimal:
									attr.DoubleValue = Convert.ToDouble(value);
									break;
								case BatchAttributeTypeWMSConvertor.Integer:
									attr.IntValue = Convert.ToInt32(value);
									break;
								case BatchAttributeTypeWMSConvertor.String:
									attr.StringValue = Convert.ToString(value);
									break;
								case BatchAttributeTypeWMSConvertor.List:
									// StringValue changes only when the pick's Key is found among
									// this attribute's valid values; otherwise it keeps its old
									// value.
									if (attr.ValidValues != null && attr.ValidValues.Count > 0 && AL.SelectedBatchAttributeValidValue != null)
									{
										foreach (BatchAttributeValidValue validValue in attr.ValidValues)
										{
											if (validValue.Key == AL.SelectedBatchAttributeValidValue.Key)
											{
												attr.StringValue = Convert.ToString(AL.SelectedBatchAttributeValidValue.Value);
												break;
											}
										}
									}
									break;
								default:
									break;
							}
							// The displayed text is set after conversion, so a value that does not
							// convert changes neither.
							attr.UI_DisplayedAttributeValue = Convert.ToString(value);
						}
					}
				}
				// Skipped when validation returns early or a Convert call throws, such as ToInt32
				// on non-numeric text, so in those cases the screen stays open.
				Screen.CloseScreen();
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		public void OnSetSelectedItem(BatchAttributeValidValue batchAttributeValidValue)
		{
			// Remembered here and read later by OnSetPressed; OnLoad clears it when the picker
			// opens, not when it closes.
			AL.SelectedBatchAttributeValidValue = batchAttributeValidValue;
		}
	}
}
