/*
 * Event data holding Vid, Pid, a package type and a flag telling whether an update is available.
 */
using System;

namespace Zalvazo.Branding.Mainstream
{
	public class UpdateInformationEventArgs : EventArgs
	{
		public uint Vid
		{
			get;
			private set;
		}

		public uint Pid
		{
			get;
			private set;
		}

		public PackageUpdate.PackageType PackageType
		{
			get;
			private set;
		}

		public bool UpdateAvaiable
		{
			get;
			private set;
		}

		/// <summary>
		/// All four setters are private, so the values are fixed here for the event's lifetime.
		/// </summary>
		public UpdateInformationEventArgs(uint vid, uint pid, PackageUpdate.PackageType packageType, bool updateAvaiable)
		{
			Vid = vid;
			Pid = pid;
			PackageType = packageType;
			UpdateAvaiable = updateAvaiable;
		}
	}
}
