/*
 * Picks a performance rating for the running Android device by fuzzy-matching its reported model
 * name against a text list. If no model is close enough, it matches the GPU name against a second
 * list instead. Each list holds one entry per line, with the name before the first comma and an
 * integer rating after it. Every row is scored with the percentage edit distance from Levenshtein,
 * the lowest score wins, and that score must not exceed MatchThreshold. The winning rating is
 * mapped to a Quality.Level through the five rating thresholds.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

namespace AndroidDeviceDetection
{
  public class AndroidDeviceDetector : MonoBehaviour
  {
    public TextAsset DeviceList;
    public TextAsset GPUList;
    /// <summary>
    /// Largest accepted score, as a percentage of the longer string's length, because
    /// Levenshtein.Distance returns a value scaled to 0–100.
    /// </summary>
    public int MatchThreshold = 25;

    public int FastThreshold;
    public int SimpleThreshold;
    public int GoodThreshold;
    public int BeautifulThreshold;
    public int FantasticThreshold;

    private Regex ModelPattern = new Regex(@"([A-Za-z0-9-_.]*[0-9]+[A-Za-z0-9-_.]*)");
    private Regex ModelExpandedPattern = new Regex(@"([A-Za-z0-9-_.]+[ ]+[A-Za-z0-9-_.]*[0-9]+[A-Za-z0-9-_.]*)");
    private Regex VendorPattern = new Regex(@"^([A-Za-z]+)");

    public AndroidDeviceDetector()
    {}

    /// <summary>
    /// Returns null when neither the model list nor the GPU list yields a close enough row.
    /// </summary>
    public AndroidDevice Detect() {
      AndroidDevice device = DetectByModel();

      if (device == null) {
        device = DetectByGPU();
      }

      return device;
    }

    private AndroidDevice DetectByModel() {
      char[] rowseps = { '\r', '\n' };
      string[] rows = DeviceList.text.Split(rowseps, StringSplitOptions.RemoveEmptyEntries);
      string targetModel = SystemInfo.deviceModel;
      string lowerCaseTargetModel = targetModel.ToLower();

      // For "Nexus 5", ModelPattern finds only "5", which is too short, so the expanded pattern
      // supplies "nexus 5" as the id.
      string targetId = GuessModelId(targetModel);
      bool hasTargetId = targetId != string.Empty;

      string targetVendor = GuessVendor(targetModel);
      bool hasTargetVendor = targetVendor != string.Empty;

      // A leading vendor word that appears twice is stripped once, so "lge lge nexus 4" is
      // compared as "lge nexus 4".
      if (hasTargetVendor == true) {
        lowerCaseTargetModel = RemoveDuplicateVendors(lowerCaseTargetModel, targetVendor);
      }

      int closestDistance = int.MaxValue;
      string closestMatch = string.Empty;
      
      foreach(string row in rows) {
        string rowModel = row.Substring(0, row.IndexOf(','));
        string lowerCaseRowModel = rowModel.ToLower();

        // Rows whose name lacks the vendor word are skipped; if every row is skipped, closestMatch
        // stays empty and null is returned.
        if (hasTargetVendor == true && lowerCaseRowModel.IndexOf(targetVendor) < 0) {
          continue;
        }

        int distance = Levenshtein.Distance(lowerCaseTargetModel, lowerCaseRowModel);

        if (hasTargetId == true) {
          string rowId = GuessModelId(rowModel);

          if (rowId != string.Empty) {
            // The smaller of the full-name score and the id-only score counts, so a row with a
            // matching model code scores well even when the surrounding words differ.
            int idDistance = Levenshtein.Distance(targetId, rowId);
            distance = idDistance < distance ? idDistance : distance;
          }
        }

        // Strict comparison keeps the earliest row among equal scores.
        if (distance < closestDistance) {
          closestMatch = row;
          closestDistance = distance;
        }
      }

      if (closestDistance > MatchThreshold || closestMatch.Length == 0) {
        Debug.Log("DetectByModel(): Couldn't find a matching device in list. (closest = " + closestMatch + ", similarity: " + closestDistance + ")");
        return null;
      }

      char[] tokenseps = { ','};
      string[] parts = closestMatch.Split(tokenseps);
      AndroidDevice device = new AndroidDevice();
      device.Name = parts[0];
      device.Rating = int.Parse(parts[1]);
      device.Level = LevelForRating(device.Rating);

      Debug.Log("DetectByModel(): detected device: " + device);

      return device;
    }

    private string GuessModelId(string model) {
      string match = LongestMatch(model, ModelPattern);

      // Matches of two characters or fewer are treated as no id.
      if (match.Length > 2) {
        return match.ToLower();
      }

      match = LongestMatch(model, ModelExpandedPattern);

      if (match.Length > 2) {
        return match.ToLower();
      }

      return string.Empty;
    }

    private string GuessVendor(string model) {
      string match = LongestMatch(model, VendorPattern);

      // A single-letter leading word is not taken as a vendor.
      if (match.Length > 1) {
        return match.ToLower();
      }

      return string.Empty;
    }

    /// <summary>
    /// Returns the longest trimmed capture among all matches, keeping the earlier one on ties, or
    /// an empty string when nothing matches; each pattern here has one capture group, which is the
    /// last group read.
    /// </summary>
    private string LongestMatch(string text, Regex pattern) {
      MatchCollection matches = pattern.Matches(text);
      
      if (matches.Count == 0) {
        return string.Empty;
      }

      string candidate = string.Empty;

      foreach(Match match in matches) {
        int groupCount = match.Groups.Count;
        string item = match.Groups[groupCount - 1].Value.Trim();

        if (item.Length > candidate.Length) {
          candidate = item;
        }
      }
      
      return candidate;
    }

    /// <summary>
    /// Drops everything up to the end of the first vendor occurrence, but only when the vendor
    /// appears exactly twice; any other count, or an exception from building or running the
    /// pattern, returns the model unchanged.
    /// </summary>
    private string RemoveDuplicateVendors(string model, string vendor) {
      try {
        Regex vendorExpr = new Regex(vendor);

        MatchCollection vendorMatches = vendorExpr.Matches(model);

        if (vendorMatches.Count == 2) {
          Match vendorMatch = vendorMatches[0];       
          model = model.Substring(vendorMatch.Index + vendorMatch.Length).Trim();
        }

        return model;
      } catch (Exception) {
        return model;
      }
    }

    private AndroidDevice DetectByGPU() {
      char[] rowseps = { '\r', '\n' };
      string[] rows = GPUList.text.Split(rowseps, StringSplitOptions.RemoveEmptyEntries);
    
      string graphicsDeviceName = SystemInfo.graphicsDeviceName;
      string targetGPU = graphicsDeviceName.ToLower();

      // An empty GPU name can't be matched, so detection ends here.
      if (targetGPU == string.Empty) {
        return null;
      }

      int closestDistance = int.MaxValue;
      string closestMatch = string.Empty;
      
      foreach(string row in rows) {
        string rowGPU = row.Substring(0, row.IndexOf(',')).ToLower();
        
        int distance = Levenshtein.Distance(targetGPU, rowGPU);

        if (distance < closestDistance) {
          closestMatch = row;
          closestDistance = distance;
        }
      }

      if (closestDistance > MatchThreshold || closestMatch.Length == 0) {
        Debug.Log("DetectByGPU(): Couldn't find a matching device in list. (closest = " + closestMatch + ", similarity: " + closestDistance + ")");
        return null;
      }

      char[] tokenseps = { ','};
      string[] parts = closestMatch.Split(tokenseps);
      AndroidDevice device = new AndroidDevice();
      // The list row supplies only the rating; the name stays the device's own model string.
      device.Name = SystemInfo.deviceModel;
      device.Rating = int.Parse(parts[1]);
      device.Level = LevelForRating(device.Rating);

      Debug.Log("DetectByGPU(): detected device: " + device);

      return device;
    }
    
    /// <summary>
    /// Checks run from the highest level down, so a rating gets the first level whose threshold it
    /// reaches: with Fantastic 90, Beautiful 70 and Good 50, a rating of 60 gives Good. With every
    /// threshold left at 0, any rating of 0 or more gives Fantastic.
    /// </summary>
    private Quality.Level LevelForRating(int rating) {
      if (rating >= FantasticThreshold) {
        return Quality.Level.Fantastic;
      } else if (rating >= BeautifulThreshold) {
        return Quality.Level.Beautiful;
      } else if (rating >= GoodThreshold) {
        return Quality.Level.Good;
      } else if (rating >= SimpleThreshold) {
        return Quality.Level.Simple;
      } else if (rating >= FastThreshold) {
        return Quality.Level.Fast;
      } else {
        return Quality.Level.Fastest;
      }
    }
  }
}
