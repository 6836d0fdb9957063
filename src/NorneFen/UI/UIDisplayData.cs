/*
 * Binds one named entry of a data container to the NGUI widgets on its object: label, progress
 * bar, gauge, sprite pages, sprite, texture and toggle. Awake finds the missing widgets and
 * records their initial states, Start registers as an observer, and each OnUpdateData unwraps the
 * value (dictionary entry, storage value, vector length, localization) and writes it to every
 * widget suited to its type. Numbers pass through offset, slider range and numeric format, and the
 * label may then be reformatted by displayType. When updateTime is set, Update also polls the
 * container on that interval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NorneFen;

namespace NorneFen.UI
{
	[AddComponentMenu("NorneFen/UI/UIDisplayData")]
	public class UIDisplayData : MonoBehaviour, IDataObserver
	{
		#region define
		public enum DisplayType
		{
			Normal,
			Distance,
			DistanceWithUnit,
			DistanceWithSignUnit,
			NumericWithSign,
			Speed,
			Ordinal,
			Par,
			VectorLength,
			TextureWithURL,
			DictionaryValue,
			SpriteName,
			Localized,
            DataStorageValue,
            Max,
		}
		#endregion

		#region static fuctions
		/// <summary>
		/// Global unit switches read by every instance: yards take priority, and useMeterOnly
		/// blocks the millimeter and centimeter scaling.
		/// </summary>
		public static bool isYard = false;
		public static bool useMeterOnly = true;
		/// <summary>
		/// Converts a distance in meters to its display form: yards when isYard is set, otherwise
		/// millimeters below 0.01 and centimeters below 0.1 when useMeterOnly is off. For example,
		/// 0.05 with useMeterOnly off and format "0" gives "5 cm".
		/// </summary>
		public static string GetDistanceWithUnit(double distance, string format)
		{
			string unit = " m";
			if (isYard)
			{
				unit = " yd";
				distance *= 1.0936130285263062;
			}
			else if (!useMeterOnly)
			{
				if (Mathf.Abs((float)distance) < 0.01f)
				{
					unit = " mm";
					distance *= 1000;
				}
				else if (Mathf.Abs((float)distance) < 0.1f)
				{
					unit = " cm";
					distance *= 100;
				}
			}
			return distance.ToString(format) + unit;
		}

		/// <summary>
		/// Rounds values of magnitude at least 1 to digitLength significant digits and caps the
		/// decimals so they do not exceed them. Example: 12.3456, digitLength 4, fixedLength 3
		/// gives origDigitLength 2, factor 100, rounded 12.35, fixedLength min(3, 2) = 2, format
		/// "0.00", text "12.35"; for 1234.5 with digitLength 3 the value becomes 1230 with no
		/// decimals. Values below 1 keep the given fixedLength and are not rounded.
		/// </summary>
		public static string ToString(double val, DisplayType display, int digitLength, int fixedLength)
		{
			string format = "0";

			int origDigitLength = (int)Mathf.Log10(Mathf.Abs((float)val)) + 1;
			float factor = Mathf.Pow(10, digitLength - origDigitLength);

			if (Mathf.Abs((float)val) >= 1)
			{
				val = Mathf.RoundToInt((float)val * factor) / factor;
				fixedLength = Mathf.Min(fixedLength, digitLength - origDigitLength);
			}

			if (fixedLength > 0)
			{
				format += ".";
				for (int i = 0; i < fixedLength; ++i)
				{
					format += "0";
				}
			}
			return ToString(val, display, format);
		}

		/// <summary>
		/// Applies the displayType's unit, sign or prefix to a number already in base units; a
		/// positive sign is added only for values greater than zero.
		/// </summary>
		public static string ToString(double val, DisplayType display, string format)
		{
			switch (display)
			{
			case DisplayType.Distance:
				{
					if (isYard)
					{
						// The Distance case converts to yards but adds no unit text.
						val *= 1.0936130285263062;
					}
					return val.ToString(format);
				}

			case DisplayType.DistanceWithUnit:
				{
					return GetDistanceWithUnit(val, format);
				}

			case DisplayType.DistanceWithSignUnit:
				{
					string plus = val > 0 ? "+" : string.Empty;
					return plus + GetDistanceWithUnit(val, format);
				}

			case DisplayType.NumericWithSign:
				{
					string plus = val > 0 ? "+" : string.Empty;
					return plus + val.ToString(format);
				}

			// The last digit picks the suffix, save 11, 12 and 13: 21 shows as "21st", 12 as "12th".
			case DisplayType.Ordinal:
				{
					if (val % 10 == 1 && val % 100 != 11) { return val.ToString(format) + "st"; }
					if (val % 10 == 2 && val % 100 != 12) { return val.ToString(format) + "nd"; }
					if (val % 10 == 3 && val % 100 != 13) { return val.ToString(format) + "rd"; }
					return val.ToString(format) + "th";
				}

			case DisplayType.Speed:
				{
					return val.ToString(format) + "m/s";
				}

			case DisplayType.Par:
				{
					return "Par" + val.ToString(format);
				}

			default:
				{
					return val.ToString(format);
				}
			}
		}
		#endregion

		#region attributes
		[HideInInspector]
		public string dataName;
		public bool debug = false;

        public UILabel labelData;
        public UIProgressBar progressData;
        public UISpriteGauge gaugeData;
		public UISpritePages pagesData;
        public UISprite spriteData;
		public UITexture textureData;
		public UIToggle toggleData;

		/// <summary>
		/// Initial widget states captured in Awake; ResetData restores them when the data becomes
		/// null.
		/// </summary>
		protected string mInitLabelData = null;
		protected float mInitSliderData = 0;
		protected float mInitGaugeData = 0;
		protected int mInitPagesData = 0;
		protected string mInitSpriteData = null;
		protected Texture mInitTextureData = null;
		protected bool mInitToggleData = false;

		private float mElapsedTime = 0;
		/// <summary>
		/// A negative value turns polling off; otherwise Update asks the container to refresh
		/// dataName every updateTime seconds.
		/// </summary>
		public float updateTime = -1.0f;

		/// <summary>
		/// Numbers map to bar and gauge fill as (value + numericOffset - x) / (y - x); for example,
		/// range (0, 200) and value 50 give 0.25.
		/// </summary>
		public Vector2 sliderRange = new Vector2(0, 1);
		public double numericOffset = 0;
		public string numericFormat = "N0";
		/// <summary>
		/// When the final label text equals this string, the label is cleared.
		/// </summary>
		public string hideValue = string.Empty;
		/// <summary>
		/// When set, the observed value must be a dictionary, and only this key's entry is
		/// displayed.
		/// </summary>
		public string dictionaryKey = null;
		public DataContainer dataContainer;
		#endregion

		public DisplayType displayType = DisplayType.Normal;

		#region MonoBehaviour
		/// <summary>
		/// Widgets left empty in the inspector are taken from the same GameObject, and each found
		/// widget's current state is saved as its reset value.
		/// </summary>
		protected virtual void Awake()
		{
			if (!labelData)
			{
				labelData = GetComponent<UILabel>();
			}
			if (labelData)
			{
				mInitLabelData = labelData.text;
			}

			if (!progressData)
			{
				progressData = GetComponent<UIProgressBar>();
			}
			if (progressData)
			{
				mInitSliderData = progressData.value;
			}

			if (!gaugeData)
			{
				gaugeData = GetComponent<UISpriteGauge>();
			}
			if (gaugeData)
			{
				mInitGaugeData = gaugeData.value;
			}

			if (!pagesData)
			{
				pagesData = GetComponent<UISpritePages>();
			}
			if (pagesData)
			{
				mInitPagesData = pagesData.value;
			}

			if (!spriteData)
			{
				spriteData = GetComponent<UISprite>();
			}
			if (spriteData)
			{
				mInitSpriteData = spriteData.spriteName;
			}

			if (!textureData)
			{
				textureData = GetComponent<UITexture>();
			}
			if (textureData)
			{
				mInitTextureData = textureData.mainTexture;
			}

			if (!toggleData)
			{
				toggleData = GetComponent<UIToggle>();
			}
			if (toggleData)
			{
				mInitToggleData = toggleData.value;
			}
		}
		/// <summary>
		/// Registration needs both a container and a non-empty dataName; a failure is logged
		/// together with the object's hierarchy path.
		/// </summary>
		protected virtual void Start()
		{
			try
			{
				if (dataContainer != null && !string.IsNullOrEmpty(dataName))
				{
					dataContainer.RegisterObserver(dataName, this);
				}
			}
			catch (Exception)
			{
				Logger.LogError("UIDisplayData.Start() error : can't register observer '" + NGUITools.GetHierarchy(gameObject) + "' !!!");
			}
		}
		protected virtual void OnDestroy()
		{
			if (ManagerBase<DataManager>.instance)
			{
				ManagerBase<DataManager>.instance.UnregisterObserver(this);
			}
			// A texture still loading from a URL is cancelled so that it does not arrive at a
			// destroyed widget.
			if (ManagerBase<UIManager>.instance && textureData && displayType == DisplayType.TextureWithURL)
			{
				ManagerBase<UIManager>.instance.CancelLoadTexture(textureData, null);
			}
		}
		protected virtual void Update()
		{
			// Polling stops with no container or a negative interval.
			if (!dataContainer || updateTime < 0)
			{
				return;
			}

			mElapsedTime += Time.deltaTime;
			if (mElapsedTime < updateTime)
			{
				return;
			}
			// Keeps the overshoot rather than zeroing it, so the average rate holds: with
			// updateTime 0.5 and 0.6 elapsed, 0.1 carries into the next interval.
			mElapsedTime = mElapsedTime % updateTime;

			dataContainer.UpdateData(dataName);
		}
		#endregion
		public void ResetData()
		{
			if (labelData)
			{
				labelData.text = mInitLabelData;
			}
			if (progressData)
			{
				progressData.value = mInitSliderData;
			}
			if (gaugeData)
			{
				gaugeData.value = mInitGaugeData;
			}
			if (pagesData)
			{
				pagesData.value = mInitPagesData;
			}
			if (spriteData)
			{
				spriteData.spriteName = mInitSpriteData;
			}
			if (textureData)
			{
				textureData.mainTexture = mInitTextureData;
			}
			if (toggleData)
			{
				toggleData.value = mInitToggleData;
			}
		}
		#region IDataObserver implementation
		/// <summary>
		/// Every exception in this method is caught and logged with the object's hierarchy, so one
		/// bad value cannot break the observer chain. The unwrapping steps run in a fixed order,
		/// and each one resets dataType, because the type dispatch further down depends on the
		/// final type.
		/// </summary>
		public void OnUpdateData(IDataContainer container, string dataName, object dataValue, System.Type dataType)
		{
			try
			{
				if (!Application.isPlaying)
				{
					return;
				}

				if (debug)
				{
					Logger.Log("UIDisplayData.OnUpdateData : '" + dataName + "' - '" + (dataValue == null ? "null" : dataValue.ToString()) + "'");
				}

				if (dataValue == null)
				{
					// Null data restores every widget to the state saved in Awake.
					ResetData();
					return;
				}

				if (!string.IsNullOrEmpty(dictionaryKey))
				{
					if (!(dataValue is IDictionary))
					{
						Logger.LogError("UIDisplayData.OnUpdateData() error : '" + dataName + "' Data is not IDictionary !!!");
						return;
					}

					if (!((IDictionary)dataValue).Contains(dictionaryKey))
					{
						Logger.LogWarning("UIDisplayData.OnUpdateData() warning : '" + dataName + "' Dictionary has no key '" + dictionaryKey + "' !!!");
						return;
					}

					dataValue = ((IDictionary)dataValue)[dictionaryKey];
					// dataType must follow the extracted entry, or the type dispatch below would
					// pick the dictionary's type.
					dataType = dataValue.GetType();
				}

				if (displayType == DisplayType.DataStorageValue)
				{
					if (!(dataValue is DataStorageValue))
					{
						Logger.LogError("UIDisplayData.OnUpdateData() error : '" + dataName + "' Data is not IDictionary !!!");
						return;
					}

					// The storage value is replaced by its parsed contents, so the branches below
					// see an int, string or other plain type.
					var interpreted = (DataStorageValue)dataValue;
					dataValue = interpreted.parsed;
					dataType = dataValue.GetType();
				}

				if (displayType == DisplayType.VectorLength)
				{
					if (dataType != typeof(Vector3))
					{
						Logger.LogError("UIDisplayData.OnUpdateData() error : '" + dataName + "' Data is not Vector3 !!!");
						return;
					}

					// The magnitude is a float, so it then takes the float path.
					dataValue = ((Vector3)dataValue).magnitude;
					dataType = dataValue.GetType();
				}

				if (displayType == DisplayType.Localized && dataType == typeof(string))
				{
					// Only string values are localized; the value is treated as a localization
					// key.
					dataValue = LocalizationManager.instance.Get((string)dataValue);
				}

				// This is a separate if rather than part of the chain below, so a bool also
				// reaches the final else and writes "True" or "False" to the label.
				if (dataType == typeof(bool))
				{
					if(toggleData)
					{
						toggleData.value = (bool)dataValue;
					}
				}
				if (dataType == typeof(int))
				{
					if (labelData)
					{
						labelData.text = ((int)dataValue + numericOffset).ToString(numericFormat);
					}
					if (progressData)
					{
						progressData.value = (((float)((int)dataValue + numericOffset) - sliderRange.x) / (sliderRange.y - sliderRange.x));
					}
					if (gaugeData)
					{
						gaugeData.value = (((float)((int)dataValue + numericOffset) - sliderRange.x) / (sliderRange.y - sliderRange.x));
					}
					if (pagesData)
					{
						// Pages take the offset value truncated toward zero.
						pagesData.value = (int)((int)dataValue + numericOffset);
					}
				}
				else if (dataType == typeof(long))
				{
					if (labelData)
					{
						labelData.text = ((long)dataValue + numericOffset).ToString(numericFormat);
					}
					if (progressData)
					{
						progressData.value = (((float)((long)dataValue + numericOffset) - sliderRange.x) / (sliderRange.y - sliderRange.x));
					}
					if (gaugeData)
					{
						gaugeData.value = (((float)((long)dataValue + numericOffset) - sliderRange.x) / (sliderRange.y - sliderRange.x));
					}
					if (pagesData)
					{
						pagesData.value = (int)((long)dataValue + numericOffset);
					}
				}
				else if (dataType == typeof(float))
				{
					if (labelData)
					{
						labelData.text = ((float)dataValue + numericOffset).ToString(numericFormat);
					}
					if (progressData)
					{
						progressData.value = (float)((((float)dataValue + numericOffset) - sliderRange.x) / (sliderRange.y - sliderRange.x));
					}
					if (gaugeData)
					{
						gaugeData.value = (float)((((float)dataValue + numericOffset) - sliderRange.x) / (sliderRange.y - sliderRange.x));
					}
					if (pagesData)
					{
						pagesData.value = (int)((float)dataValue + numericOffset);
					}
				}
				else if (dataType == typeof(double))
				{
					if (labelData)
					{
						labelData.text = ((double)dataValue + numericOffset).ToString(numericFormat);
					}
					if (progressData)
					{
						progressData.value = (((float)((double)dataValue + numericOffset) - sliderRange.x) / (sliderRange.y - sliderRange.x));
					}
					if (gaugeData)
					{
						gaugeData.value = (((float)((double)dataValue + numericOffset) - sliderRange.x) / (sliderRange.y - sliderRange.x));
					}
					if (pagesData)
					{
						pagesData.value = (int)((double)dataValue + numericOffset);
					}
				}
				else if (dataType.IsSubclassOf(typeof(Texture)))
				{
					if (textureData)
					{
						textureData.mainTexture = (Texture)dataValue;
					}
				}
				else
				{
					if (labelData)
					{
						labelData.text = dataValue.ToString();
					}
					// With TextureWithURL, the string is a URL that UIManager loads into the
					// texture widget.
					if (textureData && displayType == DisplayType.TextureWithURL)
					{
						ManagerBase<UIManager>.instance.LoadTexture(dataValue.ToString(), textureData, null);
					}
					if (spriteData && displayType == DisplayType.SpriteName)
					{
						spriteData.spriteName = dataValue.ToString();
					}
				}

				double doubleValue = 0;
				// A second formatting pass: when the label text parses as a number and displayType
				// is not Normal, it is rewritten with units, sign, ordinal suffix or prefix
				// through the static ToString.
				if (labelData && displayType != DisplayType.Normal && Double.TryParse(labelData.text, out doubleValue))
				{
					labelData.text = ToString(doubleValue, displayType, numericFormat);
				}

				if (labelData && labelData.text == hideValue)
				{
					labelData.text = string.Empty;
				}
			}
			catch (Exception exception)
			{
				Debug.LogException(new Exception("UIDisplayData.OnUpdateData() error : '" + NGUITools.GetHierarchy(gameObject) + "' / '" + exception.ToString() + "' !!!"));
			}
		}
		#endregion
	}
}
