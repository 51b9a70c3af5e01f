/*
 * Serializable inspector settings that LocalizedText reads: while Enabled is set it shows the
 * first MaxLength characters of filler text instead of a translation.
 */
using UnityEngine;

namespace Torrotec.Framework
{
	[System.Serializable]
	public class PlaceHolderText
	{
		[UnityEngine.SerializeField] private bool enabled;

		[UnityEngine.SerializeField] private int maxLength;

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		public int MaxLength
		{
			get
			{
				return maxLength;
			}
			set
			{
				maxLength = value;
			}
		}
	}
}
