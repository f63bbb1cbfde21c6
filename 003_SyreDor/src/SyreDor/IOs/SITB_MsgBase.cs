/*
 * Serializes any message to JSON through one static Json.NET serializer and frames it as byte
 * 0x01, the UTF-8 text, then byte 0x04. Extract reverses only the JSON step, for a given type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DradeZa.Drc;
using Newtonsoft.Json;
using System.IO;

namespace SyreDor.IOs
{
  [Serializable]
  public class SITB_MsgBase
  {
    static JsonSerializer sSerializer = Newtonsoft.Json.JsonSerializer.CreateDefault();

    public SITB_MsgBase()
    {

    }


    /// <summary>
    /// A lazy iterator: nothing is serialized until enumeration starts, and the lock is held until
    /// enumeration ends or the enumerator is disposed.
    /// </summary>
    public IEnumerable<byte> BuildMsg()
    {
      using (var tw = new StringWriter())
      {
        lock (sSerializer)
        {
          sSerializer.Serialize(tw, this, this.GetType());
          yield return 0x01;
          var srcMsg = System.Text.Encoding.UTF8.GetBytes(tw.ToString());
          foreach (byte c in srcMsg)
          {
            yield return c;
          }

          yield return 0x04;
        }
      }
    }

    public static SITB_MsgBase Extract(string str, Type type)
    {
      using (var sr = new StringReader(str))
      {
        return sSerializer.Deserialize(sr, type) as SITB_MsgBase;
      }
    }
  }
}
