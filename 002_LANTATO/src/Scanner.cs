/*
 * Connects to a barcode scanner over either a serial port through MethodenOS or a Bluetooth
 * serial-port link, then polls it on a background thread and passes each non-empty reading to a
 * callback on the main thread. ScannerConnectionCom or ScannerConnectionBluetooth must succeed
 * first, because StartScannerCommunication starts the thread only when ScannerConnected is true
 * and a callback is set. ThreadScanningIsRunning is shared between caller and thread;
 * StopScannerCommunication clears it and waits 100 ms for the loop to see the change. A Bluetooth
 * read error ends polling and shows a message.
 */
using System.Net.Sockets;
using System.Text;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;

namespace LANTATO;

public class Scanner
{
    private bool BluetoothScanner;
    private bool ThreadScanningIsRunning = false;
    public bool ScannerConnected { get; private set; }
    private Action<string> ScannMethode;
    private BluetoothClient ActualClient;
    private NetworkStream BluetoothStream;

    public bool ScannerConnectionCom(string port)
    {
        ScannerConnected = false;
        ScannerConnected = MethodenOS.OpenPort(port);
        BluetoothScanner = false;
        return ScannerConnected;
    }

    /// <summary>
    /// Any previous Bluetooth client is closed before the new connection is tried.
    /// </summary>
    public bool ScannerConnectionBluetooth(ulong bluetoothAdresse)
    {
        ScannerConnected = false;
        CloseBluetooth();
        ScannerConnected = BluetoothConnection(bluetoothAdresse, false);
        BluetoothScanner = true;
        return ScannerConnected;
    }

    /// <summary>
    /// Stopping first makes any running loop end before the new callback is stored and a new thread
    /// starts.
    /// </summary>
    public void StartScannerCommunication(Action<string> scannMethode)
    {
        StopScannerCommunication();
        ScannMethode = scannMethode;
        StartScannerCommunication();
    }

    public void StartScannerCommunication()
    {
        if ((ScannMethode != null) && ScannerConnected)
        {
            ThreadScanningIsRunning = true;
            Thread t = new(() => ThreadScanner());
            t.Start();
        }
    }

    public void StopScannerCommunication()
    {
        if (ThreadScanningIsRunning)
        {
            ScannMethode = null;
            ThreadScanningIsRunning = false;
            Thread.Sleep(100);
        }
    }

    void ThreadScanner()
    {
        try
        {
            while (ThreadScanningIsRunning)
            {
                string txt = "";
                if (BluetoothScanner)
                {
                    // A lost connection (-1, -2) ends the loop through the catch below.
                    if (BluetoothReading(out txt) < 0)
                        throw new IOException();
                }
                else if (MethodenOS.HasReceivedChars())
                    MethodenOS.ReadLine(out txt);

                // txt is a fresh local in each pass, so every queued callback gets its own
                // reading; the ?.Invoke checks again because Stop may have cleared ScannMethode
                // before the main thread runs it.
                if ((txt.Length > 0) && (ScannMethode != null))
                    MainThread.BeginInvokeOnMainThread(new Action(() => { ScannMethode?.Invoke(txt); }));
            }
        }
        catch (Exception ex)
        {
            StopScannerCommunication();
            MainThread.BeginInvokeOnMainThread(new Action(() =>
            {
                AppShell.Instance.AnzeigeNachrichtLang("Verbindung zum Scanner verloren", false);
            }));
        }
    }

    public async Task<ulong> BluetoothScanDeviceInfo()
    {
        BluetoothDeviceInfo device = null;
        try
        {
            BluetoothDevicePicker bdp = new();
            device = await bdp.PickSingleDeviceAsync();
        }
        catch (Exception ex)
        {
        }

        // 0 stands for "no device", returned when the picker is cancelled or throws.
        if (device != null)
            return device.DeviceAddress.ToUInt64();
        else
            return 0;
    }

    /// <summary>
    /// With isTest set, the link is only opened and closed again to check that the device is
    /// reachable, and ActualClient is left unchanged.
    /// </summary>
    public bool BluetoothConnection(ulong adresse, bool isTest)
    {
        try
        {
            BluetoothClient cBT = new();
            BluetoothAddress bAdresse = new(adresse);
            cBT.Connect(bAdresse, BluetoothService.SerialPort);
            if (cBT.Connected)
            {
                if (isTest)
                    cBT.Close();
                else
                {
                    ActualClient = cBT;
                    BluetoothStream = ActualClient.GetStream();
                }
                return true;
            }
            else
                return false;
        }
        catch (Exception ex)
        {
            return false;
        }
    }

    public void CloseBluetooth()
    {
        if (ActualClient != null)
        {
            BluetoothStream.Close();
            ActualClient.Close();
        }
    }

    /// <summary>
    /// Returns 1 for data, 0 for nothing, -1 when the client has disconnected and -2 when there is
    /// no client. Up to 1024 available bytes are read as ASCII, and "\r\n" pairs are removed.
    /// </summary>
    public int BluetoothReading(out string reading)
    {
        reading = "";
        if (ActualClient != null)
        {
            var readBuffer = new byte[1024];
            if (ActualClient.Connected)
            {
                if (BluetoothStream.DataAvailable)
                {
                    var numBytesRead = BluetoothStream.Read(readBuffer, 0, readBuffer.Length);
                    reading = Encoding.ASCII.GetString(readBuffer, 0, numBytesRead);
                    if (reading.Length > 0)
                        reading = reading.Replace("\r\n", "");
                    return reading.Length > 0 ? 1 : 0;
                }
                else
                    return 0;
            }
            else
                return -1;
        }
        else
            return -2;
    }
}
