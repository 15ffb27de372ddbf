using System.Collections.Generic;
using System.IO;

/// <summary>
/// A plain INI file: [Section] lines and key=value lines. SetInt writes the whole file back at
/// once; other lines are kept as they are.
/// </summary>
public class VELVERENIni
{
    /// <summary>
    /// The first-launch guide flag, kept here by PlayerSetting.
    /// </summary>
    public bool m_bGuideTabPage = false;

    private string m_filePath;
    private List<string> m_lines = new List<string>();

    public void LoadIni(string dir, string fileName)
    {
        m_filePath = Path.Combine(dir, fileName);
        m_lines = File.Exists(m_filePath) ? new List<string>(File.ReadAllLines(m_filePath)) : new List<string>();
    }

    /// <summary>
    /// Gives the line index of the key in the section, or -1; sectionEnd is the index after the
    /// section's last line, or -1 when the section is missing.
    /// </summary>
    private int FindKey(string section, string key, out int sectionEnd)
    {
        sectionEnd = -1;
        bool inSection = false;
        for (int i = 0; i < m_lines.Count; i++)
        {
            string line = m_lines[i].Trim();
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                inSection = line.Substring(1, line.Length - 2).Trim() == section;
                if (inSection)
                {
                    sectionEnd = i + 1;
                }
                continue;
            }
            if (!inSection || line.Length == 0)
            {
                continue;
            }
            sectionEnd = i + 1;
            int equals = line.IndexOf('=');
            if (equals > 0 && line.Substring(0, equals).Trim() == key)
            {
                return i;
            }
        }
        return -1;
    }

    public int GetInt(string section, string key, int defaultValue)
    {
        int sectionEnd;
        int index = FindKey(section, key, out sectionEnd);
        int value;
        if (index < 0 || !int.TryParse(m_lines[index].Substring(m_lines[index].IndexOf('=') + 1).Trim(), out value))
        {
            return defaultValue;
        }
        return value;
    }

    public void SetInt(string section, string key, int value)
    {
        int sectionEnd;
        int index = FindKey(section, key, out sectionEnd);
        string line = key + "=" + value;
        if (index >= 0)
        {
            m_lines[index] = line;
        }
        else if (sectionEnd >= 0)
        {
            m_lines.Insert(sectionEnd, line);
        }
        else
        {
            m_lines.Add("[" + section + "]");
            m_lines.Add(line);
        }
        File.WriteAllLines(m_filePath, m_lines);
    }
}
