/*
 * Formats a chip count in millions when it is a million or more: 2,000,000 gives 2M, and 1,234,567
 * gives 1.23M, truncated rather than rounded.
 */
using System;

public class Joker2XUtils {
	
	public static string FormatChip(int chip)
	{
		int M = 1000000;
		string s = string.Empty;
		
		if (chip >= M)
		{
			float temp = (float)chip/M;
			if (chip % M == 0)
			{
				s = string.Empty+ temp.ToString("F0")+"M";
			}
			else
			{
				s = string.Empty+chip/(M/100)/100f+"M";
			}
		}
		else
		{
			s = string.Empty+chip+string.Empty;
		}
		s.Replace(".0",string.Empty);
		return s;
	}
}
