/*
 * Drives one impedance measurement on a USB MEA device through two connections to the same list
 * entry: mDevice for registers and acquisition, mWriter for electrode routing. A caller runs
 * StartMeasurement, polls GetReady until it returns 1, then reads GetResult. StartMeasurement
 * writes the stimulus registers for some channels, routes one electrode and starts acquisition of
 * 1000 frames. OnDataReceived, raised by mDevice, hands the frames to ProcessData, which folds
 * channel 1 into one 50-sample period aligned on a rising zero crossing of channel 0. GetReady
 * reads mIsChannelReady and mLastReceiption, which the callback writes.
 */
using System.Linq;
using Branelor.Usb;

namespace MEA_IT
{
    class CME2100ImpedanceDeviceNet : CMeaImpedanceDeviceNet
    {
        #region Fields
        private readonly CMeaDeviceNet mDevice = new CMeaDeviceNet(BranelorBusTypeEnumNet.BRANELOR_BUS_USB);
        private readonly CStg200xDownloadNet mWriter = new CStg200xDownloadNet();
        private uint mChannels = 32;
        /// <summary>
        /// Returned by GetResult; its initial length differs from GetArraySize until the first
        /// averaged period replaces it.
        /// </summary>
        private ushort[] mSamples = new ushort[53 + 14];
        private bool mAmplitudeAttenuation = true;

        private int mAnalogChannels;
        private int mDigitalChannel;
        private int mChecksumChannels;
        private int mChannelsInBlock;
        private int mTimestampChannels;

        /// <summary>
        /// Frame count per measurement, set by StartSampling to 20 cycles of 50 samples, that is
        /// 1000.
        /// </summary>
        private int mSamplesExpected;
        private int mSamplesReceived;

        private int[][] mRawData;
        private bool mIsChannelReady;
        /// <summary>
        /// Time of the latest data callback; GetReady waits until more than two seconds have passed
        /// since it.
        /// </summary>
        private System.DateTime mLastReceiption;
        private ushort mScuIndexOnIFB;
        private ushort mHeadstageIndex;
        #endregion

        #region Private methods
        /// <summary>
        /// Channel 0 serves as reference and channel 1 as the measured signal. The period is fixed
        /// at 50 samples, 50000 Hz over 1000 Hz, starting at the first rising zero of channel 0.
        /// </summary>
        private void ProcessData(int[][] data)
        {
            // use Analog Channel
            mRawData = data;

            int startOffset = GetNextZeroWithPositiveSlopeOffset(0);
            int endOffset = GetNextZeroWithPositiveSlopeOffset(startOffset);
            endOffset = startOffset + 50;
            // A period that would run past the block, when the reference shows no rising zero in
            // time, is not averaged.
            if (endOffset <= mRawData[1].Length)
            {
                // analyze measured data
                mSamples = new ushort[endOffset - startOffset];
                int periodLength = endOffset - startOffset;
                for (int idx = 0; idx < mSamples.Length; idx++)
                {
                    // Each sample averages every position at the same phase: with 1000 frames and
                    // startOffset 10, idx 0 sums frames 10, 60, ..., 960 (20 values) while idx 45
                    // stops at 955 (19 values). Integer division truncates toward zero.
                    int no = 1;
                    int sum = mRawData[1][startOffset + idx];
                    for (; startOffset + no * periodLength + idx < mRawData[1].Length; no++)
                    {
                        sum += mRawData[1][startOffset + no * periodLength + idx];
                    }
                    sum /= no;
                    // Adding 0x7fff maps the signed average onto the ushort range, so 0 becomes
                    // 32767 and -32767 becomes 0.
                    mSamples[idx] = (ushort)(sum + 0x7fff);
                }
            }
            // The flag is set even when no period was averaged, in which case mSamples keeps its
            // previous contents.
            mIsChannelReady = true;
        }

        /// <summary>
        /// Skips a positive run and then a negative run, returning the first non-negative index
        /// after them: from 0 on [3, 1, -2, -4, 0, 5] it returns 4. Returns the channel length when
        /// no such index exists.
        /// </summary>
        private int GetNextZeroWithPositiveSlopeOffset(int StartFrom)
        {
            int ret = StartFrom;
            while ((ret < mRawData[0].Length) && (mRawData[0][ret] > 0)) 
                ret++;
            while ((ret < mRawData[0].Length) && (mRawData[0][ret] < 0)) 
                ret++;
            return ret;
        }

        private void OnDataReceived(CBranelorUsbDacqNet dacq, int CbHandle, int numFrames)
		{
            int numRead;

            int[][] values = new int[mChannels][];
            // Frames are read only once a full measurement's worth is queued; smaller batches go
            // to the else branch.
            if (numFrames  >= mSamplesExpected)
			{
                System.Collections.Generic.Dictionary<int, int[]> samples = dacq.ChannelBlock_ReadFramesDictI32(CbHandle, mSamplesExpected, out numRead);
                for (int channel = 0; channel < mChannels; channel++)
                {
                    // Channels missing from the dictionary leave a null entry in values.
                    samples.TryGetValue(channel, out values[channel]);
                }
                this.mSamplesReceived += numRead;

                // copy samples to analayse-buffer
                ProcessData(values);
                mIsChannelReady = true;

                // Once enough frames have arrived, acquisition stops and whatever is still queued
                // is read and discarded.
                if (mDevice.IsConnected() && (mSamplesReceived >= mSamplesExpected))
                {
                    // stop data acquisition
                    mDevice.StopDacq();

                    // read (empty) data left in channel queue
                    dacq.ChannelBlock_ReadFramesDictI32(CbHandle, mSamplesExpected, out numRead);
                }
            }
            else
            {
                // read (empty) data from other channel queue
                dacq.ChannelBlock_ReadFramesDictI32(0, numFrames, out numRead);
            }
            // Updated on every callback, including discarding ones, so GetReady keeps returning 0
            // while data still arrives.
            mLastReceiption = System.DateTime.Now;
        }

        private void OnDataError(string msg, int action)
        {
        }

        private void SetDeviceForSampling()
        {
            // The constant 6 is shifted into the byte of the selected headstage: index 0 to 3
            // shifts by 0, 8, 16 or 24 bits, so headstage 3 gives 0x06000000.
            uint FixedBits = 6u << (8 * mHeadstageIndex);
            uint data = FixedBits;

            if (!mAmplitudeAttenuation)
            {
                // set GAIN bit 31
                data = data | (1u << 31);
            }
            else
            {
                // clear GAIN bit 31
                data = data & ~(1u << 31);
            }
            if (mDevice.IsConnected())
            {
                // Each SCU has a 0x4000 register window above 0x9000, so offset 0x0A14 lands at
                // 0x9A14 for SCU 0 and at 0xDA14 for SCU 1.
                uint register = (uint)(0x9000 + mScuIndexOnIFB * 0x4000 + 0x0A14);
                mDevice.WriteRegister(register, data);
            }

            // Frequency goes in the upper 16 bits and amplitude in the lower 16; both are ushort,
            // so they cannot overlap. The defaults 1000 and 7750 give 0x03E81E46.
            FixedBits = mFrequency * 256u * 256u;
            FixedBits += mAmplitude;
            data = FixedBits;

            if (mDevice.IsConnected())
            {
                uint register = (uint)(0x9000 + mScuIndexOnIFB * 0x4000 + 0x0A1C);
                mDevice.WriteRegister(register, data);
            }
            if (mWriter.IsConnected())
            {
                for (uint idx = 0; idx < 32; idx++)
                {
                    mWriter.SetEnableAmplifierProtectionSwitch(idx, false);
                }
            }
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// Only electrodeIndex is switched to DAC output and enabled; the other 31 are floating and
        /// disabled. An index of 32 or more leaves all 32 floating.
        /// </summary>
        private void SetElectrodeForSampling(ushort electrodeIndex)
        {
            if (this.mWriter.IsConnected())
            {
                for (uint index = 0; index < 32; index++)
                {
                    if (electrodeIndex == index)
                    {
                        mWriter.SetElectrodeMode(index, ElectrodeModeEnumNet.OutputDac);
                        mWriter.SetElectrodeEnable(index, 0, true);
                    }
                    else
                    {
                        mWriter.SetElectrodeMode(index, ElectrodeModeEnumNet.Floating);
                        mWriter.SetElectrodeEnable(index, 0, false);
                    }
                }
                System.Threading.Thread.Sleep(500);
            }
        }

        private void StartSampling()
        {
            const int SampleRate = 50000;
            const int TargetFrequency = 1000;
            const int NoOfCycles = 20;

            // 20 cycles at 1 kHz sampled at 50 kHz: 20*50000/1000 = 1000 frames.
            mSamplesExpected = (NoOfCycles * SampleRate) / TargetFrequency;

			if (mDevice.IsConnected())
			{
                // Acquisition is stopped before any setting changes and restarted only after the
                // queue and checksum layout are set.
                this.mDevice.StopDacq();
                this.mDevice.SetSamplerate(SampleRate, 1, 0);
                // A serial number ending in 'B' passes the channel count as the second argument
                // instead of the first.
                if (this.mDevice.SerialNumber.Last() == 'B')
                {
                    this.mDevice.SetNumberOfAnalogChannels(0, this.mChannels, 0, 0, 0);
                }
                else
                {
                    this.mDevice.SetNumberOfAnalogChannels(this.mChannels, 0, 0, 0, 0);
                }
                this.mDevice.EnableChecksum(true, 0);
                this.mDevice.EnableDigitalIn(false, 0);
                this.mDevice.EnableTimestamp(false, 0);
                this.mDevice.SetDataMode(DataModeEnumNet.Signed_32bit, 0);
                int channelsInBlock = this.mDevice.GetChannelsInBlock(0);
                // The queue holds mChannels + 2 channels, 34 by default, with sizes derived from
                // mSamplesExpected: 50000 and 2000 frames.
                this.mDevice.SetSelectedChannelsQueue(((int)(mChannels + 2)), mSamplesExpected * 50, mSamplesExpected * 2, SampleSizeNet.SampleSize32Signed, channelsInBlock);
                this.mDevice.GetChannelLayout(ref this.mAnalogChannels, ref this.mDigitalChannel, ref this.mChecksumChannels, ref this.mTimestampChannels, ref this.mChannelsInBlock, 0);
                this.mDevice.ChannelBlock_SetCheckChecksum((uint)this.mChecksumChannels, (uint)this.mTimestampChannels);
                // The counter and reception time are reset just before StartDacq, so the callback
                // and GetReady start counting from this measurement.
                this.mSamplesReceived = 0;
				this.mLastReceiption = System.DateTime.Now;
				this.mDevice.StartDacq();
            }
		}

        #endregion

        #region Properties
        public ushort ScuIndexOnInterfaceBoard
        {
            get
            {
                return mScuIndexOnIFB;
            }
            set
            {
                // Out-of-range values are ignored silently: the SCU index must be 0 or 1.
                if (value < 2)
                {
                    mScuIndexOnIFB = value;
                }
            }
        }
        public ushort HeadstageIndex
        {
            get
            {
                return mHeadstageIndex;
            }
            set
            {
                // Accepts 0 to 3, matching the four byte positions used in SetDeviceForSampling;
                // larger values keep the old index.
                if (value < 4)
                {
                    mHeadstageIndex = value;
                }
            }
        }
        /// <summary>
        /// Read by SetDeviceForSampling into the upper 16 bits of the stimulus register.
        /// </summary>
        public ushort ImpedanceTestFrequency
        {
            get
            {
                return mFrequency;
            }
            set
            {
                mFrequency = value;
            }
        }
        public ushort ImpedanceTestAmplitude
        {
            get
            {
                return mAmplitude;
            }
            set
            {
                mAmplitude = value;
            }
        }
        #endregion
        
        #region Public methods
        /// <summary>
        /// Both handlers are attached before either connection is made, and mDevice and mWriter
        /// connect to the same entry.
        /// </summary>
        public CME2100ImpedanceDeviceNet(CBranelorUsbListEntryNet entry)
        {
            this.mDevice.ErrorEvent += this.OnDataError;
            this.mDevice.ChannelDataEvent += this.OnDataReceived;

            mDevice.Connect(entry, 0);
            mWriter.Connect(entry, 0);
        }
        #endregion
        #region Overloads of CMeaImpedanceDeviceNet
        public override void StartMeasurement(ushort channel)
        {
            // Clearing the flag first makes GetReady return 0 until a new block has been
            // processed.
            mIsChannelReady = false;

            // Stimulus registers are written only for channel 32 and up, and
            // SetElectrodeForSampling then leaves every electrode floating for such a channel.
            if (channel >= 32)
            {
                SetDeviceForSampling();
            }
            SetElectrodeForSampling(channel);

            StartSampling();
        }

        public override ushort GetReady()
        {
            // Ready needs both a processed block and more than two seconds without a callback.
            if ((mIsChannelReady == true) && ((System.DateTime.Now - mLastReceiption).TotalSeconds > 2.0))
            {
                return 1;   // all data received
            }
            else
            {
                return 0;   // still acquiring data
            }
        }

        public override ushort[] GetResult()
        {
            return mSamples;
        }

        /// <summary>
        /// Fixed at 50, the period length that ProcessData averages into.
        /// </summary>
        public override ushort GetArraySize()
        {
            return 50;
        }
        #endregion
        #region MeaIT 1.1.0
        /// <summary>
        /// Defaults for the stimulus register written in SetDeviceForSampling.
        /// </summary>
        ushort mFrequency = 1000;
        ushort mAmplitude = 7750;
        #endregion
    }
}
