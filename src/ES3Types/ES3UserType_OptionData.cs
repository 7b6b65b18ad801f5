/*
 * Tells Easy Save 3 how to persist global::OptionData, a record of volumes, graphics, vibration,
 * language, frame rate and similar flags. WriteObject stores each of eighteen fields under a
 * string key and ReadObject restores them by matching the same keys, so a key must stay identical
 * in both methods for saved values to reload. Properties absent from the data keep the values set
 * by OptionData's parameterless constructor, and unknown ones are skipped. The array type reuses
 * the element serializer held in Instance.
 */
using UnityEngine;
using System;



namespace ES3Types
{
	/// <summary>
	/// Preserve keeps the type through Unity's managed code stripping; the names listed match the
	/// eighteen keys below.
	/// </summary>
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute(new string[] { "SoundVolume", "BgmVolume", "SeVolume", "Graphic_Cinematic", "Graphic_BG_Scroll", "eLANGUAGE", "TapVibration", "BattleVibration", "BattleFukidasiFlg", "graphic_classic", "graphic_cinematic", "audioVolume", "vibration", "BattleCamera", "illust", "autoCharaSelect", "fps", "vsync" })]
	public class ES3UserType_OptionData : ES3ObjectType
    {
        // Set to this serializer when it is constructed and read by the constructor of
        // ES3UserType_OptionDataArray.
        public static ES3Type Instance = null;

        public ES3UserType_OptionData() : base(typeof(global::OptionData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (global::OptionData)obj;
            
			// Volumes are stored as raw floats; neither method clamps them, so the value saved is
			// the value loaded.
			writer.WriteProperty("SoundVolume", instance.SoundVolume, ES3Type_float.Instance);
			writer.WriteProperty("BgmVolume", instance.BgmVolume, ES3Type_float.Instance);
			writer.WriteProperty("SeVolume", instance.SeVolume, ES3Type_float.Instance);
			writer.WriteProperty("Graphic_Cinematic", instance.Graphic_Cinematic, ES3Type_bool.Instance);
			writer.WriteProperty("Graphic_BG_Scroll", instance.Graphic_BG_Scroll, ES3Type_bool.Instance);
			// The two enum fields, eLANGUAGE and illust, get a serializer looked up for their
			// exact type; reading them passes only the generic type.
			writer.WriteProperty("eLANGUAGE", instance.eLANGUAGE, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::ELANGUAGE), true));
			writer.WriteProperty("TapVibration", instance.TapVibration, ES3Type_bool.Instance);
			writer.WriteProperty("BattleVibration", instance.BattleVibration, ES3Type_bool.Instance);
			writer.WriteProperty("BattleFukidasiFlg", instance.BattleFukidasiFlg, ES3Type_bool.Instance);
			writer.WriteProperty("graphic_classic", instance.graphic_classic, ES3Type_bool.Instance);
			// Keys are case-sensitive, so graphic_cinematic is a separate property from
			// Graphic_Cinematic and each maps to its own field.
			writer.WriteProperty("graphic_cinematic", instance.graphic_cinematic, ES3Type_bool.Instance);
			writer.WriteProperty("audioVolume", instance.audioVolume, ES3Type_float.Instance);
			writer.WriteProperty("vibration", instance.vibration, ES3Type_bool.Instance);
			writer.WriteProperty("BattleCamera", instance.BattleCamera, ES3Type_bool.Instance);
			writer.WriteProperty("illust", instance.illust, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::OptionData.IllustType), true));
			writer.WriteProperty("autoCharaSelect", instance.autoCharaSelect, ES3Type_bool.Instance);
			writer.WriteProperty("fps", instance.fps, ES3Type_int.Instance);
			writer.WriteProperty("vsync", instance.vsync, ES3Type_bool.Instance);
        }

		// Iterates the properties in stored order and assigns each one matched by name, so the
		// saved order need not follow WriteObject's.
		protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (global::OptionData)obj;
            foreach(var propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					case "SoundVolume":
						instance.SoundVolume = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "BgmVolume":
						instance.BgmVolume = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "SeVolume":
						instance.SeVolume = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "Graphic_Cinematic":
						instance.Graphic_Cinematic = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "Graphic_BG_Scroll":
						instance.Graphic_BG_Scroll = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "eLANGUAGE":
						instance.eLANGUAGE = reader.Read<global::ELANGUAGE>();
						break;
					case "TapVibration":
						instance.TapVibration = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "BattleVibration":
						instance.BattleVibration = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "BattleFukidasiFlg":
						instance.BattleFukidasiFlg = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "graphic_classic":
						instance.graphic_classic = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "graphic_cinematic":
						instance.graphic_cinematic = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "audioVolume":
						instance.audioVolume = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "vibration":
						instance.vibration = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "BattleCamera":
						instance.BattleCamera = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "illust":
						instance.illust = reader.Read<global::OptionData.IllustType>();
						break;
					case "autoCharaSelect":
						instance.autoCharaSelect = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "fps":
						instance.fps = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "vsync":
						instance.vsync = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
                    // Unrecognised names are skipped so the remaining settings still load.
                    default:
                        reader.Skip();
                        break;
                }
            }
        }

		// Builds a new OptionData and fills it through the populating overload, keeping
		// constructor defaults for missing keys.
		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new global::OptionData();
            ReadObject<T>(reader, instance);
            return instance;
        }
    }


	/// <summary>
	/// Array serializer for OptionData[] built on ES3UserType_OptionData.Instance, which must be
	/// set before this constructor runs or it receives null.
	/// </summary>
	public class ES3UserType_OptionDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

        public ES3UserType_OptionDataArray() : base(typeof(global::OptionData[]), ES3UserType_OptionData.Instance)
		{
			Instance = this;
		}
	}
}
