/*
 * Manifest of content paths and checksums, read and written as one path=checksum line per entry.
 * Comparing two manifests gives the entries to fetch and the entries to drop. Instances come only
 * from Create or CreateEmpty, so Links is always set.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 内容列表
/// </summary>
public class LContentList
{
    private LContentList() { }

    // Key 是 路径
    public Dictionary<string, LContentLink> Links { get; private set; }

    /// <summary>
    /// 获取需要下载的内容
    /// </summary>
    /// <param name="comporeList"></param>
    /// <returns></returns>
    public LContentLink[] GetNeedDownloadLinks(LContentList comporeList)
    {
        // Matching is by Inculde, found by scanning the other list rather than by dictionary key;
        // when nothing matches, FirstOrDefault gives a default pair whose Value is null. For
        // example, this {a=1, b=2} against {a=1, b=3, c=4} returns b, and GetNeedRemoveLinks
        // returns c.
        return this.Links.Where(X =>
        {
            var old = comporeList.Links.FirstOrDefault(Y => Y.Value.Inculde == X.Value.Inculde);
            return old.Value == null || old.Value.Checksum != X.Value.Checksum;

        }).Select(X => X.Value).ToArray();
    }
    /// <summary>
    /// 获取需要删除的内容
    /// </summary>
    /// <param name="comporeList"></param>
    /// <returns></returns>
    public LContentLink[] GetNeedRemoveLinks(LContentList comporeList)
    {
        return comporeList.Links.Where(X => this.Links.FirstOrDefault(Y => Y.Value.Inculde == X.Value.Inculde).Value == null)
            .Select(X => X.Value).ToArray();
    }
    /// <summary>
    /// 存储
    /// </summary>
    /// <param name="path"></param>
    public void Save(string path)
    {
        var file = File.Create(path);
        using (StreamWriter sw = new StreamWriter(file))
        {
            foreach (var item in Links.Values)
            {
                // Uses the same format that Create reads, in the dictionary's enumeration order.
                sw.WriteLine(string.Format("{0}={1}", item.Inculde, item.Checksum));
            }
        }
        file.Dispose();
    }

    /// <summary>
    /// 创建一个对象
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    public static LContentList Create(string content)
    {
        var list = new LContentList();
        using (StringReader stringReader = new StringReader(content))
        {
            var linkRecord = new Dictionary<string, LContentLink>();
            var nextString = string.Empty;
            // Reading stops at the end of the text or at the first empty line; a repeated path
            // keeps its last checksum, and any text after a second '=' is dropped.
            while (!string.IsNullOrEmpty(nextString = stringReader.ReadLine()))
            {
                var strs = nextString.Split('=');
                var path = strs[0];
                var checksum = strs[1];
                linkRecord[path] = new LContentLink(path, checksum);
            }
            list.Links = linkRecord;
        }
        return list;
    }

    /// <summary>
    /// 创建一个空的列表
    /// </summary>
    /// <returns></returns>
    public static LContentList CreateEmpty()
    {
        return new LContentList()
        {
            Links = new Dictionary<string, LContentLink>()
        };
    }
}
