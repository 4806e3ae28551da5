using System;



namespace DBImportUtility
{
	/// <summary>
	/// Rules that are specific to development for EBS.
	/// </summary>
	internal class clsEBSRules
	{

		public int CleanGridData( int iRule, C1.Win.C1FlexGrid.C1FlexGrid grdGrid)
		{
			int iCol;
			int iRow;

			switch (iRule) 
			{
				case 1:
					//Remove <cr><lf> from Notes
					
					for (iCol = 0; iCol < grdGrid.Cols.Count; iCol++)
					{
						// Row 0 holds the column headers; data starts at row 1.
						if (Convert.ToString(grdGrid[0,iCol]) == "fldmemComment" ) 
						{
							for (iRow = 1; iRow < grdGrid.Rows.Count; iRow++)
							{
								if (grdGrid[iRow,iCol] != null)
								{
									// CR and LF are replaced separately, so a CRLF pair becomes
									// two spaces, not one.
									grdGrid[iRow,iCol] = grdGrid[iRow,iCol].ToString().Replace("\r"," ").Replace("\n"," ");
								}
							}
							// Only the first column with this header is cleaned.
							break;
						}
					}
										
				
					return 1;

				default:
					return 0;
			}//switch

		}//CleanGridData

	
	}//class clsEBSRules
}//namespace DBImportUtility
