namespace ALVATIA.Map
{
	using System.Linq;

	[System.Serializable]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.topografix.com/GPX/1/1")]
	public class bounds
	{
		private decimal maxlatField;
		private decimal maxlonField;
		private decimal minlatField;
		private decimal minlonField;

		public bounds()
		{
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal minlat
		{
			get { return minlatField; }
			set { minlatField = value; }
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal minlon
		{
			get { return minlonField; }
			set { minlonField = value; }
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal maxlat
		{
			get { return maxlatField; }
			set { maxlatField = value; }
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal maxlon
		{
			get { return maxlonField; }
			set { maxlonField = value; }
		}
	}

	[System.Serializable]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.topografix.com/GPX/1/1")]
	public class copyright
	{
		private string authorField;
		private string licenseField;
		private string yearField;

		public copyright()
		{
		}

		[System.Xml.Serialization.XmlElementAttribute(DataType = "gYear")]
		public string year
		{
			get { return yearField; }
			set { yearField = value; }
		}

		[System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
		public string license
		{
			get { return licenseField; }
			set { licenseField = value; }
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string author
		{
			get { return authorField; }
			set { authorField = value; }
		}
	}

	[System.Serializable]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.topografix.com/GPX/1/1")]
	public class link : System.ComponentModel.INotifyPropertyChanged
	{
		private string hrefField;
		private string textField;
		private string typeField;

		public link()
		{
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public string text
		{
			get { return textField; }
			set
			{
				textField = value;
				OnPropertyChanged();
			}
		}

		public string type
		{
			get { return typeField; }
			set
			{
				typeField = value;
				OnPropertyChanged();
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute(DataType = "anyURI")]
		public string href
		{
			get { return hrefField; }
			set
			{
				hrefField = value;
				OnPropertyChanged();
			}
		}

		protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberNameAttribute] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}

	/// <summary>
	/// Represents a route-the route is an ordered list of waypoints representing a series of turn by turn instructions. The route should have at least one routepoint added to the route.
	/// </summary>
	[System.Serializable]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute("rte", Namespace="http://www.topografix.com/GPX/1/1")]
	public class Route : OMN2Core.GPX.TreeViewItemBase
	{
		private bool _isDirty;
		private string cmtField;
		private string descField;
		private extensions extensionsField;
		private ALVATIA.Models.LineStyle lineStyle;
		private TelreTra.Utils.DirtyCollection<link> linkField;
		private string nameField;
		private string numberField;
		private TelreTra.Utils.DirtyCollection<Waypoint> rteptField;
		private string srcField;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		private string typeField;
		private ALVATIA.Models.WpStyle wpStyle;
		/// <summary>
		/// Constructor
		/// </summary>
		public Route()
		{
		}
		/// <summary>
		/// TreeViewItemBase implementation returns this nodes type
		/// </summary>
		public override OMN2Core.GPX.TreeNodeType NodeType { get { return OMN2Core.GPX.TreeNodeType.Route; } }

		/// <summary>
		/// TreeViewItemBase implementation - returns this node's children
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public override TelreTra.Utils.DirtyCollection<OMN2Core.GPX.TreeViewItemBase> Children { get; set; }

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberNameAttribute] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		public override System.Threading.Tasks.Task CalculateStats()
		{
			SetStatsFromPoints(RoutePoints);
			return System.Threading.Tasks.Task.CompletedTask;
		}

		/// <summary>
		/// Adds a waypoint to the routepoints
		/// </summary>
		public void AddWaypoint(Waypoint waypoint)
		{
            if (RoutePoints == null)
                RoutePoints = new TelreTra.Utils.DirtyCollection<Waypoint>();
            RoutePoints.Add(waypoint);
        }

		/// <summary>
		/// Turns the route round: its points in reverse order.
		/// </summary>
		public void Reverse()
		{
			var points = RoutePoints.Reverse().ToList();
			RoutePoints.Clear();
			foreach (var point in points)
				RoutePoints.Add(point);
			IsReversed = true;
			_isDirty = true;
		}

        /// <summary>
        /// TreeViewItemBase implementation   - To track changes and persist them.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool IsDirty {set => _isDirty = value; }

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool HasOneOrMoreSelectedWps 
		{ 
			get 
			{
			    if (rteptField == null) return false;

				if (rteptField.Count == 0 ) return false;
				else
				{
					foreach (Waypoint item in rteptField) 
					{
						if (item.IsSelected == true)
						return true;
					}

				}
				return false;
			}
		}

		


		#region Properties
		/// <summary>
		/// Route name
		/// </summary>
		public override string name
		{
			get { return nameField; }
			set
			{
				_isDirty = true;
				nameField = value;
				OnPropertyChanged();
			}
		}
		public string cmt
		{
			get { return cmtField; }
			set
			{
				if (value != null && cmtField != value)
				{
					_isDirty = true;
					cmtField = value;
				}
			}
		}

		public string desc
		{
			get { return descField; }
			set
			{
				if (value != null && descField != value)
				{
					_isDirty = true;
					descField = value;
				}
			}
		}

		public string src
		{
			get { return srcField; }
			set
			{
				if (value != null && srcField != value)
				{
					_isDirty = true;
					srcField = value;
				}
			}
		}
		[System.Xml.Serialization.XmlElementAttribute("link")]
		public TelreTra.Utils.DirtyCollection<link> link
		{
			get { return linkField; }
			set
			{
				if (value != null && linkField != value)
				{
					_isDirty = true;
					linkField = value;
					// Listen for property change on link items
					foreach (link item in linkField)
					{
						item.PropertyChanged += IsDirty_PropertyChanged;
					}
				}
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(DataType = "nonNegativeInteger")]
		public string number
		{
			get { return numberField; }
			set
			{
				if (value != null && numberField != value)
				{
					_isDirty = true;
					numberField = value;
				}
			}
		}

		public string type
		{
			get { return typeField; }
			set
			{
				if (value != null && typeField != value)
				{
					_isDirty = true;
					typeField = value;
				}
			}
		}

		public extensions extensions
		{
			get
			{
				return this.extensionsField;
			}
			set
			{
				if (value != null && this.extensionsField != value)
				{
					_isDirty = true;
					this.extensionsField = value;
				}
			}
		}

		[System.Xml.Serialization.XmlElementAttribute("rtept")]
		public TelreTra.Utils.DirtyCollection<Waypoint> RoutePoints
		{
			get
			{
			    // if no routepoints exist, return nothing
			    return this.rteptField;
			}
			set
			{
				if (value != null && this.rteptField != value)
				{
					_isDirty = true;
					this.rteptField = value;

                    // Listen for routepoint collection changes
                    this.rteptField.CollectionChanged += RteptField_CollectionChanged;

                }
            }
        }

		/// <summary>
		/// The colour of the route's line style; red when it has none.
		/// </summary>
		public SkiaSharp.SKColor RouteColor()
		{
			return lineStyle == null ? SkiaSharp.SKColors.Red : new SkiaSharp.SKColor(lineStyle.LineRed, lineStyle.LineGreen, lineStyle.LineBlue, lineStyle.LineAlpha);
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public ALVATIA.Models.LineStyle LineStyle
		{
			get { return lineStyle; }
			set
			{
				if (value != null && lineStyle != value)
				{
					_isDirty = true;
					lineStyle = value;
				}
			}
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public ALVATIA.Models.WpStyle WpStyle
		{
			get { return wpStyle; }
			set
			{
				if (value != null && wpStyle != value)
				{
					_isDirty = true;
					wpStyle = value;
				}
			}
		}

		/// <summary>
		/// Alerted when the routepoints change
		/// </summary>
		private void RteptField_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
			return;

            // iirc had to do this as the extension routepoints needed updated with the correct ID's which only changed when a waypoint was converted to
            // a routepoints ... However, this should now take place in the original datalist

        }

        private void IsDirty_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
			_isDirty = true;
        }

		/// <summary>
		/// Retrieves the distinct wpStyles in the waypoint extensions
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public System.Collections.Generic.List<string> WpStyles
		{
			get
			{
				System.Collections.Generic.List<string> routeWpStyles = new System.Collections.Generic.List<string>();
				if (this.rteptField != null)
				{
					foreach (Waypoint waypoint in this.rteptField)
					{
						if (waypoint.extensions != null && waypoint.extensions.iSymbol != null && !routeWpStyles.Contains(waypoint.extensions.iSymbol.wpStyle))
						{
							routeWpStyles.Add(waypoint.extensions.iSymbol.wpStyle);
						}
					}
				}
				return routeWpStyles;
			}
		}

						/// <summary>
		/// Sets the selected or all (depending on the map mode) routepoints of this route to specified wpStyle and updates their lineStyle accodingly 
		/// </summary>
		public void SetWpStyleExtension(string aStyleName)
        {
            ALVATIA.Models.WpStyle point2Style = ALVATIA.Map.Shared.WpStyleLibrary.GetWpStyle(aStyleName);

            if (this.rteptField != null)
            {
                foreach (Waypoint waypoint in this.rteptField)
                {
                    if (waypoint.extensions != null 
						&& waypoint.extensions.iSymbol != null
						&& !waypoint.extensions.iSymbol.auto)
                    {
						var wpStyle = ALVATIA.Map.Shared.WpStyleLibrary.GetWpStyle(waypoint.extensions.iSymbol.wpStyle);
					
						if (wpStyle.Immovable) 
						{
							continue;
						}

						if (ALVATIA.Map.Shared.MapMode == ALVATIA.Shared.MapModeEnum.Waypoints && !waypoint.IsSelected)
						{
							continue;
						}
						
						waypoint.extensions.iSymbol.wpStyle = aStyleName;

						if (ALVATIA.Map.Shared.iSettings.WpStyleChangeUpdatesLineStyle)
						{
							// The point's line style; the route's own stays as it is
							ALVATIA.Models.LineStyle lineStyle;
							// Update the lineStyle accordingly
							if (point2Style.AutomaticLineStyle)
							{
								// Lets see if we can find the global routing point style
								lineStyle = extensions?.GetRouteOfLineStyle(this.extensions.iLine?.lineStyle);
								if (lineStyle == null) lineStyle = Map.GpxFile.Default.getLineStyle("#sLsRoutingPoint"); // try adding default
								// if it didn't work just try the default routing point
								if (lineStyle == null) lineStyle = ALVATIA.Map.Shared.LineLibrary.GetLineStyle("DefaultRoutingPoint");

							}
							else lineStyle = ALVATIA.Map.Shared.LineLibrary.GetLineStyle(ALVATIA.Map.Shared.LineLibrary.WpPointStyleMatrix(point2Style.Name));

							if (lineStyle != null && waypoint.extensions.iLine != null)
							{
								// update the waypoint's iLine and iColor, ect
								waypoint.extensions.iLine.lineStyle = lineStyle.Name;
								waypoint.extensions.iLine.WpProximityDetail = lineStyle.WpProximityDetail;
							}
						}
					}
                }
            }
        }
		
		/// <summary>
		/// Sets the routepoints of this route to specified wpStyle (point2GlobalStyle, point0PassLink ect..)
		/// </summary>
		public void SetWpStyle(string aStyleName)
		{
			if (this.rteptField != null) 
			{
				foreach (Waypoint waypoint in this.rteptField)
				{
					waypoint.Style = aStyleName;
				}
			}
		}

		/// <summary>
		/// Retrieves the distinct lineStyles .. in the route extensions
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public System.Collections.Generic.List<string> LineStyles
		{
			get
			{
				System.Collections.Generic.List<string> routeLineStyles = new System.Collections.Generic.List<string>();
				if (this.extensionsField != null && this.extensionsField.RoutePointExtensions != null)
				{
					foreach (Waypoint waypoint in this.rteptField)
					{
						if (waypoint.extensions != null && waypoint.extensions.iLine != null && !routeLineStyles.Contains(waypoint.extensions.iLine.lineStyle))
						{
							routeLineStyles.Add(waypoint.extensions.iLine.lineStyle);
						}
					}
				}
				return routeLineStyles;
			}
		}

		/// <summary>
		/// Sets the selected or all routepoints of this route to specified lineStyle  
		/// </summary>
		public void SetLineStyleExtension(string aStyleName)
		{
			if (this.rteptField != null)
			{
				foreach (Waypoint waypoint in this.rteptField)
				{
					if (waypoint.extensions != null && waypoint.extensions.iLine != null 
						&& waypoint.extensions.iLine.lineStyle != aStyleName )
					{
						if (ALVATIA.Map.Shared.MapMode == ALVATIA.Shared.MapModeEnum.Waypoints && !waypoint.IsSelected) continue;

						if (waypoint.extensions.iLine.WpProximityDetail < 5000)
                        {
							waypoint.extensions.iLine.WpProximityDetail = 5000;
						}
						
						waypoint.extensions.iLine.lineStyle = aStyleName;

					}
				}
			}
		}

		/// <summary>
		/// Sets the routepoints of this route to specified lineStyle  
		/// </summary>
		public void SetLineStyle(string aStyleName)
		{
			if (this.rteptField != null)
			{
				System.Collections.Generic.List<ALVATIA.Models.LineStyle> rtePlacementLineStyles = ALVATIA.Map.Shared.LineLibrary.GetAvailableRouteLineStyleItems(this);

				// Are any of these routing line styles?
				foreach (Waypoint waypoint in this.rteptField)
				{
					if (waypoint.extensions != null && waypoint.extensions.iLine != null
						&& rtePlacementLineStyles.FirstOrDefault(r => r.Name == aStyleName) != null)
					{
						if (waypoint.extensions.iLine.WpProximityDetail < 5000)
						{
							waypoint.extensions.iLine.WpProximityDetail = 5000;
						}

						waypoint.extensions.iLine.lineStyle = aStyleName;

					}
				}
			}
		}

		/// <summary>
		/// Retrieves the most common wpStyle .. in the waypoint extensions
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string WpStyleMostCommon
		{
			get
			{
				string returnValue = "";
				System.Collections.Generic.List<ALVATIA.Models.WpStyle> routeWpStyles = new System.Collections.Generic.List<ALVATIA.Models.WpStyle>();

				if (this.rteptField != null)
				{
					foreach (Waypoint waypoint in this.rteptField)
					{
						if (waypoint.extensions != null && waypoint.extensions.iSymbol != null && waypoint.extensions.iSymbol.wpStyle != null)
						{
							ALVATIA.Models.WpStyle tWpStyle = routeWpStyles.SingleOrDefault(s => s.Name == waypoint.extensions.iSymbol.wpStyle);
							if (tWpStyle == null)
							{
								routeWpStyles.Add(ALVATIA.Map.Shared.WpStyleLibrary.GetWpStyle(waypoint.extensions.iSymbol.wpStyle));
							}
							else
							{
								if (tWpStyle.Count > 0) tWpStyle.Count = tWpStyle.Count + 1;
								else tWpStyle.Count = 1;
							}
						}
					}
				}
				if (routeWpStyles.Count == 0) return returnValue;
				return routeWpStyles.OrderBy(x => x.Count).Last().Name;
			}
		}

		/// <summary>
		/// Retrieves the most common lineStyle .. in the route extensions
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string LineStyleMostCommon
		{
			get
			{
				string returnValue = "";
				if (this.extensionsField != null && this.extensionsField.RoutePointExtensions != null)
				{
					if (Shared.iSettings.CopyWpStyleBoth)
					{
						var occurrences =
							from pointExtension in extensionsField.RoutePointExtensions
							group pointExtension.RtePt.iLine?.lineStyle by pointExtension.RtePt.iLine?.lineStyle into newGroup
							let style = newGroup.Key
							let cnt = newGroup.Count()
							orderby cnt descending
							select new { style, cnt };
						returnValue = occurrences.FirstOrDefault()?.style ?? returnValue;
					}
					else
					{
						var occurrences =
							from pointExtension in extensionsField.RoutePointExtensions
							group pointExtension.RtePt.iSymbol?.wpStyle by pointExtension.RtePt.iSymbol?.wpStyle into newGroup
							let style = newGroup.Key
							let cnt = newGroup.Count()
							orderby cnt descending
							select new { style, cnt };
						returnValue = occurrences.FirstOrDefault()?.style ?? returnValue;
						//Occurrence is an anonymously typed object, but you can place it in an implicitly typed local variable.
					}
				}
				return returnValue;
			}
		}


		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string RoutePointCount
		{
			get
			{
				string returnValue = "0";
				if (this.rteptField != null)
				{
					returnValue = this.rteptField.Count + "RPt";
				}
				return returnValue;
			}
		}

        #endregion
    }
}
