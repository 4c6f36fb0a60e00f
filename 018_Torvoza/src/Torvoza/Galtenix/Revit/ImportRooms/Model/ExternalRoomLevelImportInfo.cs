/*
 * Reads one room level's number and name from an external item. It takes the value of the
 * configured key attribute, trims it, and then splits it according to the level's number and name
 * mode. Both fields start empty, so a missing value gives an empty number and an empty name.
 */
using System;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	public class ExternalRoomLevelImportInfo : IRoomLevelImportInfo
	{
		public ExternalRoomLevelImportInfo(IExternalItem externalItem, IFunctionLevelAttributeContainer levelSettings)
		{
			this.levelName = string.Empty;
			this.levelNumber = string.Empty;

			object value = externalItem.GetElementValue(levelSettings.KeyAttribute).Value;

			if (value != null)
			{
				var splitAttributeToName = value.ToString().Trim();
                var separateNumberAndNameMode = levelSettings.SeparateNumberAndNameMode;

                switch (separateNumberAndNameMode)
				{
					case RoomLevelAttributeImportOptions.NameOnly:
						this.levelName = splitAttributeToName;
						break;

					case RoomLevelAttributeImportOptions.NumberOnly:
						this.levelNumber = splitAttributeToName;
						break;

					case RoomLevelAttributeImportOptions.NumberAndName:
						// An empty separator skips the search, and the whole text becomes the
						// number.
						var indexOfNumberNameSeparator =
							string.IsNullOrEmpty(levelSettings.NumberAndNameSeparator)
							? -1
							: splitAttributeToName.IndexOf(levelSettings.NumberAndNameSeparator, StringComparison.Ordinal);

						// Only the first occurrence of the separator splits the text. For example,
						// "01 - Ground" with "-" gives number "01" and name "Ground". A separator
						// at index 0, or one that is not found, falls through to the
						// whole-text-as-number branch.
						if (indexOfNumberNameSeparator > 0)
						{
							this.levelNumber = splitAttributeToName.Substring(0, indexOfNumberNameSeparator).Trim();
							this.levelName = splitAttributeToName.Substring(indexOfNumberNameSeparator + levelSettings.NumberAndNameSeparator.Length).Trim();
						}
						else
						{
							this.levelNumber = splitAttributeToName;
						}
						break;

					default:
						throw new ApplicationException(string.Format("Provided mode is not supported. currentLevel.SeparateNumberAndNameMode = \"{0}\"", levelSettings.SeparateNumberAndNameMode));
				}
			}
		}

		#region fields
		private readonly string levelName;

		public string Name
		{
			get
			{
				return this.levelName;
			}
		}

		private readonly string levelNumber;

		public string Number
		{
			get
			{
				return this.levelNumber;
			}
		}
		#endregion
	}
}
