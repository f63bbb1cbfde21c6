/*
 * Gives option classes XML persistence. SaveOptions serializes the instance with XmlSerializer,
 * and ReadOptions deserializes a given type, falling back to a new default instance when reading
 * fails. The enum overloads build the path from the application base directory, the name from
 * DrcApp.GetAppName and the enum name; an app name "App" with Sport gives "AppSport.xml" there.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows;
using DradeZa.Drc;

namespace DradeZa.Quantum.UILib.Class
{
  public abstract class XmlOptions : Notifier
  {
    public enum FileNameExtension
    {
      Generic,
      Sport,
      StartList,
      Schedule,
      Results,
      Obstacles
    }
    public void SaveOptions(String fileName)
    {
      StreamWriter fileToSave = null;

      try
      {
        fileToSave = new StreamWriter(fileName);
        // GetType gives the runtime subclass, so the subclass's own public members are written,
        // not just those of XmlOptions.
        XmlSerializer serializerXml = new XmlSerializer(GetType());
        serializerXml.Serialize(fileToSave, this);
      }
      catch
      {
        // Any failure, including an unwritable path, is reported in a message box instead of being
        // thrown to the caller.
        MessageBox.Show("Unable to save setup values.", "Write File Error", MessageBoxButton.OK, MessageBoxImage.Hand);
      }

      if (fileToSave != null)
      {
        fileToSave.Close();
      }
    }

    /// <summary>
    /// Save the options
    /// </summary>
    /// <param name="fileNameExtension">Enum of the file</param>
    public void SaveOptions(FileNameExtension fileNameExtension)
    {
      string appName = DrcApp.GetAppName();
      string fileName = AppDomain.CurrentDomain.BaseDirectory + appName + fileNameExtension.ToString() + ".xml";
      SaveOptions(fileName);
    }

    public static T ReadOptions<T>(String fileName) where T : XmlOptions, new()
    {
      FileStream fileToLoad = null;
      T Options = null;

      try
      {
        fileToLoad = new FileStream(fileName, FileMode.Open);
        XmlSerializer serializerXml = new XmlSerializer(typeof(T));
        Options = (T)serializerXml.Deserialize(fileToLoad);
      }
      catch (FileNotFoundException)
      {
        // Create a new default file
        Options = new T();
        // Writes the defaults so the file exists next time. A missing directory throws
        // DirectoryNotFoundException instead, which lands in the general catch and returns
        // defaults without saving.
        Options.SaveOptions(fileName);
      }
      catch (Exception)
      {
        Options = new T();
      }

      if (fileToLoad != null)
      {
        fileToLoad.Close();
      }

      return Options;
    }

    /// <summary>
    /// Load the options
    /// </summary>
    /// <param name="fileNameExtension">Enum of the file</param>
    /// <returns>Options</returns>
    public static T ReadOptions<T>(FileNameExtension fileNameExtension) where T : XmlOptions, new()
    {
      string appName = DrcApp.GetAppName();
      return ReadOptions<T>(AppDomain.CurrentDomain.BaseDirectory + appName + fileNameExtension.ToString() + ".xml");
    }
  }
}
