/*
 * Fills one cell of the study tree list: the converter parameter names the column, the bound value
 * is the row's study, series or instance view model, and the method returns the text for that
 * pair. Column names are compared case-insensitively, one block per column, and a block that has
 * no answer for the row type falls through to the final empty string. Series and instance rows
 * reach study or patient data by walking up their Study and Series links.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.Views
{
	using System;
	using System.Windows;
	using System.Windows.Data;
	using Lanbero.RobotManager.ActiveMediaCreator.ViewModels;
	
	public class ColumnValueConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Without a column name there is nothing to pick, so the cell is blank.
			if (parameter == null) return string.Empty;

			string property = (string)parameter;

			// Both sides are lowered, so a parameter such as "patientsnamecolumn" also matches.
			if (property.ToLower() == "PatientsNameColumn".ToLower())
			{
				if (value is StudyItemViewModel)
				{
					return (value as StudyItemViewModel).Patient.FormatedPatientsName;
				}
				else if (value is SeriesItemViewModel)
				{
					return string.Format("Series No. {0}", (value as SeriesItemViewModel).SeriesNumber);
				}
				else if (value is SopInstanceItemViewModel)
				{
					var sopInstanceNumber = (value as SopInstanceItemViewModel).InstanceNumber;
					// An instance without a number shows just "Instance"; instance 5 shows
					// "Instance No. 5".
					return sopInstanceNumber == null ? "Instance" : string.Format("Instance No. {0}", sopInstanceNumber);
				}
				else
				{
					return string.Empty;
				}
			}

			// Only study rows have an ID; series and instance rows drop through the later checks
			// and get an empty string.
			if (property.ToLower() == "IdColumn".ToLower())
			{
				if (value is StudyItemViewModel)
				{
					return (value as StudyItemViewModel).Patient.PatientId;
				}
			}

			if (property.ToLower() == "PatientsBirthdateColumn".ToLower())
			{
				if (value is StudyItemViewModel)
				{
					// Missing dates and times show as "-"; present ones use the short format of
					// the current thread culture, not the culture argument.
					return (value as StudyItemViewModel).Patient.PatientsBirthDate == null ? "-" : (value as StudyItemViewModel).Patient.PatientsBirthDate.Value.ToShortDateString();
				}
			}

			if (property.ToLower() == "DescriptionColumn".ToLower())
			{
				if (value is StudyItemViewModel)
				{
					return (value as StudyItemViewModel).StudyDescription;
				}
				else if (value is SeriesItemViewModel)
				{
					return (value as SeriesItemViewModel).SeriesDescription;
				}
				else
				{
					// Rows that are neither studies nor series, instances included, get a dash
					// here rather than falling through.
					return '-';
				}
			}

			if (property.ToLower() == "DateColumn".ToLower())
			{
				if (value is StudyItemViewModel)
				{
					return (value as StudyItemViewModel).StudyDate == null ? "-" : (value as StudyItemViewModel).StudyDate.Value.ToShortDateString();
				}
				else if (value is SeriesItemViewModel)
				{
					return (value as SeriesItemViewModel).SeriesDate == null ? "-" : (value as SeriesItemViewModel).SeriesDate.Value.ToShortDateString();
				}
				else if (value is SopInstanceItemViewModel)
				{
					return (value as SopInstanceItemViewModel).AcquisitionDate == null ? "-" : (value as SopInstanceItemViewModel).AcquisitionDate.Value.ToShortDateString();
				}
			}

			if (property.ToLower() == "TimeColumn".ToLower())
			{
				if (value is StudyItemViewModel)
				{
					return (value as StudyItemViewModel).StudyTime == null ? "-" : (value as StudyItemViewModel).StudyTime.Value.ToShortTimeString();
				}
				else if (value is SeriesItemViewModel)
				{
					return (value as SeriesItemViewModel).SeriesTime == null ? "-" : (value as SeriesItemViewModel).SeriesTime.Value.ToShortTimeString();
				}
				else if (value is SopInstanceItemViewModel)
				{
					return (value as SopInstanceItemViewModel).AcquisitionTime == null ? "-" : (value as SopInstanceItemViewModel).AcquisitionTime.Value.ToShortTimeString();
				}
			}

			if (property.ToLower() == "ModalityColumn".ToLower())
			{
				if (value is StudyItemViewModel)
				{
					// Study rows show the modalities of the whole study, while instance rows
					// borrow their series' modality.
					return (value as StudyItemViewModel).ModalitiesInStudy;
				}
				else if (value is SeriesItemViewModel)
				{
					return (value as SeriesItemViewModel).Modality;
				}
				else if (value is SopInstanceItemViewModel)
				{
					return (value as SopInstanceItemViewModel).Series.Modality;
				}
			}

			if (property.ToLower() == "AccessionnumberColumn".ToLower())
			{
				if (value is StudyItemViewModel)
				{
					return (value as StudyItemViewModel).AccessionNumber;
				}
				else if (value is SeriesItemViewModel)
				{
					// Child rows show the accession number of the study they belong to.
					return (value as SeriesItemViewModel).Study.AccessionNumber;
				}
				else if (value is SopInstanceItemViewModel)
				{
					return (value as SopInstanceItemViewModel).Series.Study.AccessionNumber;
				}
			}

			if (property.ToLower() == "NoOfImagesColumn".ToLower())
			{
				if (value is StudyItemViewModel)
				{
					return (value as StudyItemViewModel).NumberOfStudyRelatedInstances == null ? "-" : (value as StudyItemViewModel).NumberOfStudyRelatedInstances.Value.ToString();
				}
				else if (value is SeriesItemViewModel)
				{
					return (value as SeriesItemViewModel).NumberOfSeriesRelatedInstances == null ? "-" : (value as SeriesItemViewModel).NumberOfSeriesRelatedInstances.Value.ToString();
				}
				else if (value is SopInstanceItemViewModel)
				{
					// Each instance row counts as one image.
					return 1;
				}
			}

			if (property.ToLower() == "ReferringPhysiciansNameColumn".ToLower())
			{
				if (value is StudyItemViewModel)
				{
					return (value as StudyItemViewModel).ReferringPhysiciansName;
				}
			}

			// Reached for unknown column names and for row types a matched column has no value
			// for.
			return string.Empty;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}
	}
}
