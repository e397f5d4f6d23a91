/*
 * Computes the edit distance between two strings with a two-row dynamic programming table and
 * returns it as a percentage of the longer string's length.
 */
using System;

public class Levenshtein
{
  public static int Distance(string row, string col)
  {
    int r;
    int c;

    int rowLen = row.Length;
    int colLen = col.Length;

    // An empty input returns the other string's raw length rather than a percentage.
    if (rowLen == 0) {
      return colLen;
    }

    if (colLen == 0) {
      return rowLen;
    }

    int[] prev = new int[rowLen + 1];
    int[] curr = new int[rowLen + 1];

    for (r = 1; r <= rowLen; r++) {
      prev[r] = r;
    }

    // for each row in table
    for (c = 1; c <= colLen; c++) {
      curr[0] = c;
      char colChar = col[c - 1];

      for (r = 1; r <= rowLen; r++) {
        char rowChar = row[r-1];
        int cost = rowChar == colChar ? 0 : 1;
        
        int deletion = prev[r] + 1;
        int insertion = curr[r - 1] + 1;

        int substitution = prev[r - 1] + cost;
        int cell = deletion;

        if (insertion < cell) {
          cell = insertion;
        }

        if (substitution < cell) {
          cell = substitution;
        }

        curr[r] = cell;
      }

      // Swapping the arrays makes the just-filled row the previous row for the next column without
      // allocating.
      int[] tmp = prev;
      prev = curr;
      curr = tmp;
    }

    int distance = Math.Max(rowLen, colLen);

    // Integer division truncates: "abc" against "abd" has one substitution, giving 100 * 1 / 3 =
    // 33.
    return 100 * prev[rowLen] / distance;
  }
}
