/// <summary>
/// Bridge piece (issue 7): SaveErrorLog is declared in PosService.5.asmx.cs, which is not in the build yet, while
/// PosService.cs and Web/WebServices/PosService.asmx.cs (in the build) call it. This file holds the same three lines
/// until PosService.5.asmx.cs joins the build; delete this file then (the two would clash).
/// </summary>
public partial class PosService
{
    private void SaveErrorLog(string Msg)
    {
        JalviNo.CalteNo.Common.Logger.Error(Msg);
    }
}
