/*
 * Splits text into pages for display: each line holds up to 13 characters, and a page is flushed
 * once it holds four lines or the text runs out. Text that opens with a bracket indents its later
 * lines. A backslash forces an early line break. Both working lists are static fields, so each
 * call clears and refills the same objects.
 */
using System.Collections.Generic;

public static class MessageUtil {
    public static List<string> GetScenario(string text) {
        // The returned list is this same static object on every call, so the next call empties a
        // list a caller may still hold.
        scenarioList.Clear();
        lineList.Clear();
        // Text must not be empty, since Substring(0, 1) throws on an empty string.
        string firstChar = text.Substring(0, 1);
        bool isQuoted = false;
        if (firstChar == "「" || firstChar == "(" || firstChar == "（" || firstChar == "『") {
            isQuoted = true;
        }
        int pos = 0;
        int lineIndex = 0;
        while (pos < text.Length) {
            string line = string.Empty;
            // After the first line, quoted text gets a full-width space plus 12 characters.
            // lineIndex never resets, so this indent carries onto later pages.
            if (lineIndex >= 1 && isQuoted) {
                int indentedWidth = 12;
                if (text.Length >= pos + indentedWidth) {
                    line = "　" + text.Substring(pos, indentedWidth);
                } else {
                    line = "　" + text.Substring(pos);
                }
            } else {
                int lineWidth = 13;
                if (text.Length >= pos + lineWidth) {
                    line = text.Substring(pos, lineWidth);
                } else {
                    line = text.Substring(pos);
                }
            }
            if (line.IndexOf("\\") != -1) {
                // A backslash in the candidate line cuts the line there, and pos skips past it;
                // "ab\cd" yields the page "ab\ncd".
                string segment = text.Substring(pos, text.IndexOf("\\", pos) - pos);
                pos = text.IndexOf("\\", pos) + "\\".Length;
                if (lineIndex >= 1 && isQuoted) {
                    lineList.Add("　" + segment + "\n");
                } else {
                    lineList.Add(segment + "\n");
                }
                if (lineList.Count >= 4 || pos >= text.Length) {
                    string page = string.Empty;
                    for (int i = 0; i < lineList.Count; i++) {
                        page += lineList[i];
                    }
                    scenarioList.Add(page);
                    lineList.Clear();
                }
            } else {
                if (lineIndex >= 1 && isQuoted) {
                    pos += 12;
                } else {
                    pos += 13;
                }
                // Full-width lines get no newline, unlike backslash-cut lines; pos may step past
                // the end, which ends the loop.
                lineList.Add(line);
                if (lineList.Count >= 4 || pos >= text.Length) {
                    string page = string.Empty;
                    for (int j = 0; j < lineList.Count; j++) {
                        page += lineList[j];
                    }
                    scenarioList.Add(page);
                    lineList.Clear();
                }
            }
            lineIndex++;
        }
        return scenarioList;
    }
    private static List<string> scenarioList = new List<string>();
    private static List<string> lineList = new List<string>();
}
