/*
 * Saves and loads one object to a file in binary, XML or JSON form. SaveMaster.Init picks an
 * ISaverLoader for the format and records the save type, and it must run before Load or Save.
 * Readers and writers catch every exception and report it as a message, which SaveMaster logs as a
 * warning, so failures surface as null or false rather than as exceptions. Binary reads pass
 * through SaveDataBinder, which limits the types the file may name.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public interface ISaverLoader
{
    /// <summary>
    /// Returns null and a message on failure; Write returns false with the message.
    /// </summary>
    object Read(string from, Type type, out string message);
    bool Write(string to, Type type, object data, out string message);
}

internal sealed class SaveDataBinder : SerializationBinder
{
    private readonly Type rootType;

    public SaveDataBinder(Type rootType)
    {
        this.rootType = rootType;
    }

    public override Type BindToType(string assemblyName, string typeName)
    {
        // The name comes from the type and assembly names stored in the stream; an unknown or
        // refused type throws, which Read catches and turns into a null result.
        var resolved = Type.GetType(typeName + ", " + assemblyName);
        if (resolved == null || !IsAllowed(resolved))
        {
            throw new SerializationException("Type not allowed in save data: " + typeName);
        }
        return resolved;
    }

    /// <summary>
    /// Arrays are checked by their element and generics by every argument and then by their
    /// definition. Delegates are refused. Types from the root type's assembly, primitives, enums
    /// and the listed value types are accepted, and anything else only if it is in
    /// System.Collections.Generic in the assembly of object. Example: List&lt;int&gt; passes, while
    /// Dictionary&lt;string, Action&gt; fails on Action.
    /// </summary>
    private bool IsAllowed(Type t)
    {
        if (t.IsArray) return IsAllowed(t.GetElementType());
        if (t.IsGenericType)
        {
            foreach (var arg in t.GetGenericArguments())
            {
                if (!IsAllowed(arg)) return false;
            }
            t = t.GetGenericTypeDefinition();
        }
        if (typeof(Delegate).IsAssignableFrom(t)) return false;
        if (rootType != null && t.Assembly == rootType.Assembly) return true;
        if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(TimeSpan) || t == typeof(Guid) || t == typeof(Nullable<>)) return true;
        return t.Assembly == typeof(object).Assembly && t.Namespace == "System.Collections.Generic";
    }
}

internal class BinarySaverLoader : ISaverLoader
{
    public object Read(string from, Type type, out string message)
    {
        object result = null;
        message = string.Empty;
        FileStream stream = null;
        try
        {
            stream = File.Open(from, FileMode.Open);
            var bf = new BinaryFormatter();
            // The binder is built from the expected save type, so that type's assembly is
            // accepted.
            bf.Binder = new SaveDataBinder(type);
            result = bf.Deserialize(stream);
        }
        catch (Exception e)
        {
            message = e.ToString();
        }
        finally
        {
            if (stream != null) stream.Close();
        }
        return result;
    }

    public bool Write(string to, Type type, object data, out string message)
    {
        bool success = false;
        message = string.Empty;
        FileStream stream = null;
        try
        {
            // File.Create overwrites an existing file; the stream is closed in finally on success
            // or failure.
            stream = File.Create(to);
            var bf = new BinaryFormatter();
            bf.Serialize(stream, data);
            success = true;
        }
        catch (Exception e)
        {
            message = e.ToString();
        }
        finally
        {
            if (stream != null) stream.Close();
        }
        return success;
    }
}

internal class XmlSaverLoader : ISaverLoader
{
    public object Read(string from, Type type, out string message)
    {
        object result = null;
        message = string.Empty;
        TextReader stream = null;
        try
        {
            stream = new StreamReader(from);
            var xmlser = new XmlSerializer(type);
            // DTDs are ignored and no resolver is set, so external entities are not fetched while
            // reading.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            result = xmlser.Deserialize(XmlReader.Create(stream, settings));
        }
        catch (Exception e)
        {
            message = e.ToString();
        }
        finally
        {
            if (stream != null) stream.Close();
        }
        return result;
    }

    public bool Write(string to, Type type, object data, out string message)
    {
        bool success = false;
        message = string.Empty;
        TextWriter stream = null;
        try
        {
            stream = new StreamWriter(to, false);
            var xmlser = new XmlSerializer(type);
            xmlser.Serialize(stream, data);
            success = true;
        }
        catch (Exception e)
        {
            message = e.ToString();
        }
        finally
        {
            if (stream != null) stream.Close();
        }
        return success;
    }
}

internal class JsonSaverLoader : ISaverLoader
{
    public object Read(string from, Type type, out string message)
    {
        object result = null;
        message = string.Empty;
        try
        {
            string json = File.ReadAllText(from);
            result = JsonUtility.FromJson(json, type);
        }
        catch (Exception e)
        {
            message = e.ToString();
        }
        return result;
    }

    public bool Write(string to, Type type, object data, out string message)
    {
        var success = false;
        message = string.Empty;
        try
        {
            // Output is pretty-printed, and any existing file is overwritten.
            var json = JsonUtility.ToJson(data, true);
            File.WriteAllText(to, json);
            success = true;
        }
        catch (Exception e)
        {
            message = e.ToString();
        }
        return success;
    }
}

[System.Serializable]
public abstract class SaveController
{
    /// <summary>
    /// Excluded from serialization, so the listener is not written into save files.
    /// </summary>
    [NonSerialized]
    private Action OnSaveRequested;

    /// <summary>
    /// Replaces any earlier listener, since only one is kept; SaveRequest needs one to be set
    /// first.
    /// </summary>
    public void SetSaveRequestedListener(Action listener)
    {
        OnSaveRequested = listener;
    }

    public void SaveRequest()
    {
        OnSaveRequested();
    }
}

public class SaveMaster
{
    private Type saveType;
    private ISaverLoader saver;

    public void Init(Type type, SaveFormat format)
    {
        saveType = type;
        switch (format)
        {
            case SaveFormat.Binary:
                saver = new BinarySaverLoader();
                break;
            case SaveFormat.XML:
                saver = new XmlSaverLoader();
                break;
            case SaveFormat.JSON:
                saver = new JsonSaverLoader();
                break;
            default:
                // Unknown formats throw, leaving the saver as it was.
                throw new NotImplementedException("unknown safe format " + format);
        }
    }

    public object Load(string filename)
    {
        string message;
        var result = saver.Read(filename, saveType, out message);

        // A null result logs the reader's message, and an object of another type logs a type
        // warning; both cases return null. Only an instance assignable to the save type is
        // returned.
        if (result == null)
        {
            Debug.LogWarning(message);
        }
        else if (!saveType.IsAssignableFrom(result.GetType()))
        {
            Debug.LogWarning("Loaded ISaveData is not of Save Type: " + saveType);
        }
        else
        {
            return result;
        }
        return null;
    }

    public void Save(string filename, object data)
    {
        string message;
        var success = saver.Write(filename, saveType, data, out message);

        if (!success)
        {
            Debug.LogWarning(message);
        }
    }
}
