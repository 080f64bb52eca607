/*
 * Json.NET samples that build the same JNSimpleObjectModel. One sample round-trips it through a
 * JSON string and the other through BSON bytes in memory; each logs a field of the result.
 * JNSubClassModel adds one string property on top of that model.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using System.IO;
using Newtonsoft.Json.Bson;

namespace RenleRa.Json.Examples
{
    /// <summary>
    /// SIMPLE THINGS FIRST! A very simple model to show serializing and deserializing using a basic model
    /// </summary>
    public class JNSimpleObjectSample
    {
        public void Sample()
        {
            //SETTING MODEL
            var v_model = new JNSimpleObjectModel()
            {
                IntValue = 5,
                FloatValue = 4.98f,
                StringValue = "Simple Object",
                IntList = new List<int>() { 4, 7, 25, 34 },
                ObjectType = JNObjectType.BaseClass,
            };

            //CONVERTING TO JSON
            var v_json = JsonConvert.SerializeObject(v_model);


            //CONVERTING FROM JSON STRING TO JNSIMPLEOBJECTMODEL
            var v_convert = JsonConvert.DeserializeObject<JNSimpleObjectModel>(v_json);

            // The round trip restores the list, so this logs 4, the number of IntList entries set
            // above.
            Debug.Log(v_convert.IntList.Count);
        }
    }

    public class JNBsonSample
    {
        /// <summary>
        /// Writes the model as BSON into a memory stream and logs the bytes as Base64 so they can
        /// be read. It then reads the same bytes back into a new model and logs its StringValue.
        /// </summary>
        public void Sample()
        {
            //SETTING MODEL
            var v_model = new JNSimpleObjectModel()
            {
                IntValue = 5,
                FloatValue = 4.98f,
                StringValue = "Simple Object",
                IntList = new List<int>() { 4, 7, 25, 34 },
                ObjectType = JNObjectType.BaseClass,
            };

            //CONVERTING TO BSON
            var v_bytes = new byte[0];
            using (var v_stream = new MemoryStream())
            {
                using (var v_writer = new BsonWriter(v_stream))
                {
                    var v_serializer = new JsonSerializer();
                    v_serializer.Serialize(v_writer, v_model);
                }

                // Disposing the writer flushes its output and by default also closes the stream.
                // ToArray still works on a closed MemoryStream, so the bytes can be taken here.
                v_bytes = v_stream.ToArray();

                var v_byteString = System.Convert.ToBase64String(v_bytes);

                Debug.Log(v_byteString);
            }

            //CONVERTING FROM BSON
            JNSimpleObjectModel v_convert = null;
            using (var v_stream = new MemoryStream(v_bytes))
            {
                using (var v_reader = new BsonReader(v_stream))
                {
                    var v_deserializer = new JsonSerializer();
                    v_convert = v_deserializer.Deserialize<JNSimpleObjectModel>(v_reader);
                }
            }

            if (v_convert != null)
            {
                Debug.Log(v_convert.StringValue);
            }
        }
    }

    /// <summary>
    /// Property bag used by both samples. Json.NET writes each public property by name, and it
    /// writes ObjectType as its numeric enum value when no converter is set.
    /// </summary>
    public class JNSimpleObjectModel
    {
        public int IntValue { get; set; }

        public float FloatValue { get; set; }

        public string StringValue { get; set; }

        public List<int> IntList { get; set; }

        public JNObjectType ObjectType { get; set; }
    }

    /// <summary>
    /// A model to show inheritance during serialization and deserialization
    /// </summary>
    public class JNSubClassModel : JNSimpleObjectModel
    {
        public string SubClassStringValue { get; set; }
    }
}
