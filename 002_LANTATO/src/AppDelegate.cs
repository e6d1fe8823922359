/*
 * Hooks the iOS application delegate into MAUI startup and provides a helper class for two device
 * tasks: printing a file through the system print dialog, and talking to a serial port. All serial
 * calls share one static port, so the intended order is OpenPort, then HasReceivedChars or
 * ReadLine, then ClosePort. Failures come back as false or as a console line, not as exceptions.
 */
using System;
using System.IO.Ports;

using Foundation;
using UIKit;
using WebKit;

namespace LANTATO;

[Register("AppDelegate")]
public class AppDelegate : MauiUIApplicationDelegate
{
	protected override Microsoft.Maui.Hosting.MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}

public class MethodenOS
{
    /// <summary>
    /// One static port shared by every static method and every instance, so its state lasts between
    /// calls and opening another name replaces the previous connection.
    /// </summary>
    static SerialPort SP = new SerialPort();

    public void Print(string pfad)
    {
        var printInfo = UIPrintInfo.PrintInfo;
        printInfo.OutputType = UIPrintInfoOutputType.General;
        printInfo.JobName = "Print Code";
        var printer = UIPrintInteractionController.SharedPrintController;
        printer.PrintingItem = NSUrl.FromFilename(pfad);
        printer.PrintInfo = printInfo;
        printer.ShowsPageRange = true;
        printer.Present(animated: true, completionHandler: new UIPrintInteractionCompletionHandler((UIPrintInteractionController handler, bool completed, NSError err) =>
        {
            if (!completed)
                // Print failed, take evasive action...
                Console.WriteLine("error");
        }));
    }

    #region ESC/POS COMPORT - PORT


    public static string[] GetComPorts()
    {
        return SerialPort.GetPortNames();
    }

    /// <summary>
    /// Closes an open port first because PortName cannot be changed while the port is open. Any
    /// exception from Open yields false and leaves the port closed.
    /// </summary>
    public static bool OpenPort(string port)
    {
        bool ok = true;
        if (SP.IsOpen)
        {
            SP.Close();
        }

        SP.PortName = port;
        SP.NewLine = "\r\n";

        try { SP.Open(); }
        catch (Exception)
        {
            ok = false;
        }

        return ok;
    }

    public static void ClosePort()
    {
        if (SP.IsOpen) SP.Close();
    }

    public static bool HasReceivedChars()
    {
        return SP.IsOpen && (SP.BytesToRead > 0);
    }

    /// <summary>
    /// Gives false plus a readable text in response when the port is closed or the read times out.
    /// Other exceptions from ReadLine still propagate. A line ends at the CRLF set in OpenPort.
    /// </summary>
    public static bool ReadLine(out string response)
    {
        bool ok = true;
        response = "";
        if (SP.IsOpen)
        {
            try { response = SP.ReadLine(); }
            catch (TimeoutException)
            {
                response = "Timeout!";
                ok = false;
            }
        }
        else
        {
            response = "Port not open!";
            ok = false;
        }

        return ok;
    }

    #endregion
}
