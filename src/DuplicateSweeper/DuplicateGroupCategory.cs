using System;
using System.Windows.Media;

namespace DuplicateSweeper
{
	/// <summary>
	/// Duplicate Group Catagory class to stack all the groups for display in color coordinated graph by group types
	/// </summary>
	public class DuplicateGroupCategory
	{
		#region Constants
		/// <summary>
		/// The category colors
		/// </summary>
		private static Color[] m_colorsArray;
		#endregion

		#region Private Fields
		/// <summary>
		/// The group file type
		/// </summary>
		private EGroupFileType _fileGroupType;

		/// <summary>
		/// The total duplicate bytes
		/// </summary>
		private long _totalDuplicateBytes;

		/// <summary>
		/// The formatted total duplicate bytes
		/// </summary>
		private string _formattedTotalDuplicateBytes;

		/// <summary>
		/// The index of the next category color
		/// </summary>
		private static int _nextColorIndex;

		/// <summary>
		/// The category solid color
		/// </summary>
		private Color _categorySolidColor;
		#endregion

		#region Public Properties 
		/// <summary>
		/// Gets the category solid color.
		/// </summary>
		public Color CategorySolidColor
		{
			get
			{
				return _categorySolidColor;
			}
			set
			{
				_categorySolidColor = value;
			}
		}

		/// <summary>
		/// Gets the category solid color brush.
		/// </summary>
		public Brush CategorySolidColorBrush
		{
			get
			{
				return new SolidColorBrush(CategorySolidColor);
			}
		}
		#endregion

		#region ctor
		/// <summary>
		/// Initializes a new instance of the <see cref="DuplicateGroupCategory"/> class.
		/// </summary>
		public DuplicateGroupCategory()
		{
			// The palette is static and is built once for all categories.
			if (m_colorsArray == null)
			{
				m_colorsArray = new Color[]
				{
					Colors.White,
					Color.FromRgb(0x40,0x67,0x9C),
					Color.FromRgb(0x9E,0x41,0x3E),
					Color.FromRgb(0x7F,0x9A,0x48),
					Color.FromRgb(0x69,0x51,0x85),
					Color.FromRgb(0x3C,0x8D,0xA3),
					Color.FromRgb(0xCC,0x7B,0x38),
					Color.FromRgb(0x4F,0x81,0xBD),
					Color.FromRgb(0xC0,0x50,0x4D),
					Color.FromRgb(0x9B,0xBB,0x59),
					Color.FromRgb(0x80,0x64,0xA2),
					Color.FromRgb(0x4B,0xAC,0xC6),
					Color.FromRgb(0xF7,0x96,0x46),
				};
			}
			// The index wraps after the 13th entry, so the 14th category starts again at White.
			if (_nextColorIndex >= m_colorsArray.Length)
			{
				// reset
				_nextColorIndex = 0;
			}
			// The counter is shared by every instance, so colours follow construction order. Call
			// ResetCategoryColorIndex before building a new set so it starts again at White.
			CategorySolidColor = m_colorsArray[_nextColorIndex++];
		}

		/// <summary>
		/// Resets the index to reset to the colors.
		/// </summary>
		public static void ResetCategoryColorIndex()
		{
			_nextColorIndex = 0;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets the group file type.
		/// </summary>
		public EGroupFileType GroupFileType
		{
			get
			{
				return _fileGroupType;
			}
			set
			{
				_fileGroupType = value;
				// Setting the type also sets Title to that type's localized name.
				Title = GroupFileTypeName.ForValue(value);
			}
		}

		/// <summary>
		/// Gets the title.
		/// </summary>
		public string Title
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the total duplicate bytes for this group.
		/// </summary>
		public long TotalDuplicateBytes
		{
			get
			{
				return _totalDuplicateBytes;
			}
			set
			{
				_totalDuplicateBytes = value;
				// The formatted text is computed once here. The ulong cast assumes a non-negative
				// total.
				_formattedTotalDuplicateBytes = FileHelper.FormatFileSize((ulong)value);
			}
		}

		/// <summary>
		/// Gets the formatted total duplicate bytes for this group.
		/// </summary>
		public string FormattedTotalDuplicateBytes
		{
			get
			{
				return _formattedTotalDuplicateBytes;
			}
		}
		#endregion
	}
}
