namespace Microsoft.SPOT.Hardware.FreescaleMXSDemo
{
    /// <summary>
    /// Index constants cast to SerialPort.Serial: COM1 is 0 and COM2 is 1. These are const, so
    /// callers compile the value in and must be rebuilt if it changes.
    /// </summary>
    public static class Serial
    {
        /// <summary>
        /// COM1: Serial Port 1
        /// </summary>
        public const SerialPort.Serial COM1 = (SerialPort.Serial)(0);
        /// <summary>
        /// COM2: Serial Port 2
        /// </summary>
        public const SerialPort.Serial COM2 = (SerialPort.Serial)(1);
    }
  
    /// <summary>
    /// Each constant is the rate cast straight to SerialPort.BaudRate, so the enum value equals the
    /// bits per second, for example 115200.
    /// </summary>
    public static class BaudRate
    {
        /// <summary>
        /// Baud 19200: BaudRate 19200
        /// </summary>
        public const SerialPort.BaudRate Baud19200 = (SerialPort.BaudRate)(19200);
        /// <summary>
        /// Baud 38400: BaudRate 38400
        /// </summary>
        public const SerialPort.BaudRate Baud38400 = (SerialPort.BaudRate)(38400);
        /// <summary>
        /// Baud 57600: BaudRate 57600
        /// </summary>
        public const SerialPort.BaudRate Baud57600 = (SerialPort.BaudRate)(57600);
        /// <summary>
        /// Baud 115200: BaudRate 115200
        /// </summary>
        public const SerialPort.BaudRate Baud115200 = (SerialPort.BaudRate)(115200);
        /// <summary>
        /// Baud 230400: BaudRate 230400
        /// </summary>
        public const SerialPort.BaudRate Baud230400 = (SerialPort.BaudRate)(230400);
    }

    /// <summary>
    /// Re-exposes Port.ResistorMode values under this namespace so board code can use short names.
    /// Only PullUp and Disabled are offered.
    /// </summary>
    public static class ResistorMode
    {
        /// <summary>
        /// PullUp: Pull Up Resistor
        /// </summary>
        public const Microsoft.SPOT.Hardware.Port.ResistorMode PullUp = Microsoft.SPOT.Hardware.Port.ResistorMode.PullUp;
        /// <summary>
        /// Disabled: Resistor Disabled
        /// </summary>
        public const Microsoft.SPOT.Hardware.Port.ResistorMode Disabled = Microsoft.SPOT.Hardware.Port.ResistorMode.Disabled;
    }
    
    /// <summary>
    /// Re-exposes the Port.InterruptMode values one to one; the underlying values are not changed.
    /// </summary>
    public static class InterruptMode
    {

        /// <summary>
        /// InterruptEdgeLow: Interrupt on falling edge
        /// </summary>
        public const Microsoft.SPOT.Hardware.Port.InterruptMode InterruptEdgeLow = Microsoft.SPOT.Hardware.Port.InterruptMode.InterruptEdgeLow;
        /// <summary>
        /// InterruptEdgeHigh: Interrupt on raising edge
        /// </summary>
        public const Microsoft.SPOT.Hardware.Port.InterruptMode InterruptEdgeHigh = Microsoft.SPOT.Hardware.Port.InterruptMode.InterruptEdgeHigh;
        /// <summary>
        /// InterruptEdgeBoth: Interrupt on rising and falling edge
        /// </summary>
        public const Microsoft.SPOT.Hardware.Port.InterruptMode InterruptEdgeBoth = Microsoft.SPOT.Hardware.Port.InterruptMode.InterruptEdgeBoth;
        /// <summary>
        /// InterruptEdgeLevelHigh: Interrupt on high level
        /// </summary>
        public const Microsoft.SPOT.Hardware.Port.InterruptMode InterruptEdgeLevelHigh = Microsoft.SPOT.Hardware.Port.InterruptMode.InterruptEdgeLevelHigh;
        /// <summary>
        /// InterruptEdgeLevelLow: Interrupt on low level
        /// </summary>
        public const Microsoft.SPOT.Hardware.Port.InterruptMode InterruptEdgeLevelLow = Microsoft.SPOT.Hardware.Port.InterruptMode.InterruptEdgeLevelLow;
        /// <summary>
        /// InterruptNone: Interrupts disabled
        /// </summary>
        public const Microsoft.SPOT.Hardware.Port.InterruptMode InterruptNone = Microsoft.SPOT.Hardware.Port.InterruptMode.InterruptNone;
    }

    /// <summary>
    /// Only one module is offered, and it is index 0 cast to SPI.SPI_module.
    /// </summary>
    public static class SPI_module
    {
        /// <summary>
        /// SPI1: SPI 1
        /// </summary>
        public const SPI.SPI_module SPI1 = (SPI.SPI_module)(0);
    }

    
}
