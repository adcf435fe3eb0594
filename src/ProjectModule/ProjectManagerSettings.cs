/*
 * XML-serialized project manager settings: an AutoLoadLastProject flag that is true by default and
 * raises change notifications, and the RecentProjects path list, which ProjectManager keeps newest
 * first and at most five long.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ProjectModule
{
	[XmlRoot()]
	public class ProjectManagerSettings : BindableBase
	{
		private bool _autoLoadLastProject = true;
		private List<string> _recentProjects = new List<string>();

		[XmlElement("AutoLoadLastProject")]

		public bool AutoLoadLastProject
		{
			get { return _autoLoadLastProject;}
			set 
			{
				_autoLoadLastProject = value;
				RaisePropertyChanged(nameof(AutoLoadLastProject));
			}
		}

		[XmlElement("RecentProjects")]
		public List<string> RecentProjects
		{
			get { return _recentProjects; }
			set { _recentProjects = value; }
		}
	}
}
