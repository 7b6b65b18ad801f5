/*
 * Saves and loads a MagicChainCounter through its private magicChainCounts list, which is the only
 * property written and the only one read; any other stored name is skipped.
 */
using UnityEngine;
using System.Collections.Generic;



namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute(new string[] { "magicChainCounts" })]
	public class ES3UserType_MagicChainCounter : ES3ObjectType
    {
        public static ES3Type Instance = null;

        public ES3UserType_MagicChainCounter() : base(typeof(global::MagicChainCounter)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (global::MagicChainCounter)obj;
            
			// The field is private, so it is written by name rather than through a member access.
			writer.WritePrivateField("magicChainCounts", instance);
        }

		protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (global::MagicChainCounter)obj;
            foreach(var propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					case "magicChainCounts":
						// SetPrivateField returns the object it modified, and that result is
						// assigned back to instance.
						instance = (global::MagicChainCounter)reader.SetPrivateField("magicChainCounts", reader.Read<System.Collections.Generic.List<global::MagicChainCount>>(), instance);
						break;
                    default:
                        reader.Skip();
                        break;
                }
            }
        }

		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new global::MagicChainCounter();
            ReadObject<T>(reader, instance);
            return instance;
        }
    }


	/// <summary>
	/// The element serializer comes from ES3UserType_MagicChainCounter.Instance, which is null
	/// until that type has been constructed.
	/// </summary>
	public class ES3UserType_MagicChainCounterArray : ES3ArrayType
	{
		public static ES3Type Instance;

        public ES3UserType_MagicChainCounterArray() : base(typeof(global::MagicChainCounter[]), ES3UserType_MagicChainCounter.Instance)
		{
			Instance = this;
		}
	}
}
