/*
 * Base loader that fetches XML data through AssetBundleLoader on demand and caches each result by
 * its type string. Subclasses supply the key prefix and an empty fallback instance. Init must run
 * first to find the loader, and Clear empties the cache so that later loads fetch again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public abstract class XmlLoadManager<TempleteXmlBundle> : MonoBehaviour where TempleteXmlBundle : XmlBundle
{
    protected AssetBundleLoader assetBundleLoader;
    protected StringBuilder stringBuilder = new StringBuilder();

    protected abstract string Prefix();
    protected abstract TempleteXmlBundle EmptyXml();

    protected Dictionary<string, TempleteXmlBundle> xmls = new Dictionary<string, TempleteXmlBundle>();

    public void Init()
    {
        assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");

        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    public TempleteXmlBundle Load(string type)
    {
        if (xmls.ContainsKey(type))
        {
            return xmls[type];
        }

        // Null is returned here without being cached, so a Load after a late Init can still
        // succeed.
        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        // For example, prefix x/e/x and type 101 give the key x/e/x101; setting Length to 0 lets
        // the builder be reused.
        stringBuilder.Length = 0;
        stringBuilder.Append(Prefix());
        stringBuilder.Append(type);

        TempleteXmlBundle templeteXml = assetBundleLoader.LoadXml<TempleteXmlBundle>(stringBuilder.ToString());

        // A miss caches the subclass's single empty instance, so every missing type shares one
        // object and a change to it shows up for all of them.
        if (templeteXml == null)
        {
            xmls.Add(type, EmptyXml());
            return xmls[type];
        }

        xmls.Add(type, templeteXml);

        return templeteXml;
    }

    public void Clear()
    {
        xmls.Clear();
    }
}
