/*
 * Holds a firmware image with a one-byte XOR checksum appended and splits it into blocks of chunks
 * for transfer. The constructor copies the input, computes the checksum over the input bytes and
 * stores it as the last byte, so every count and block includes the checksum. SetFileBlockSize
 * must be called before blocks or counts are read. It fixes the block and chunk sizes, computes
 * the counts and builds the block array, which until then is null with a block count of -1.
 */
using System;
using System.Linq;
using ValneRio.Core.NetStandard.Interfaces;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.Services
{
    public class SuotaFile
    {
        private byte crc;
        private byte[] bytes;
        private byte[][][] blocks;
        private int fileBlockSize;
        private int bytesAvailable;
        private int chunksPerBlockCount;
        private int totalChunkCount;
        private int fileChunkSize = 20;
        /// <summary>
        /// Stays -1 until SetFileBlockSize runs.
        /// </summary>
        private int numberOfBlocks = -1;
        private int type;

        public SuotaFile(byte[] inputBytes)
        {
            bytesAvailable = inputBytes.Length;
            // One extra byte holds the checksum; bytesAvailable keeps the input length so the
            // checksum loop excludes that slot.
            bytes = new byte[bytesAvailable + 1];
            Array.Copy(inputBytes, bytes, inputBytes.Length);
            // This must follow the copy, because CalculateCrc reads from bytes.
            crc = CalculateCrc();
            bytes[bytesAvailable] = crc;
        }

        public void SetType(int type) { this.type = type; }

        public int GetFileBlockSize() { return fileBlockSize; }

        /// <summary>
        /// The count includes the appended checksum byte.
        /// </summary>
        public int GetNumberOfBytes() { return bytes.Length; }

        public void SetFileBlockSize(int fileBlockSize, int fileChunkSize)
        {
            // The block size is raised to at least the chunk size, and both counts round up. With
            // 101 bytes, a block of 40 and a chunk of 20, there are 2 chunks per block and 3
            // blocks.
            this.fileBlockSize = Math.Max(fileBlockSize, fileChunkSize);
            this.fileChunkSize = fileChunkSize;
            chunksPerBlockCount = (this.fileBlockSize / this.fileChunkSize)
                    + (this.fileBlockSize % this.fileChunkSize == 0 ? 0 : 1);
            numberOfBlocks = (bytes.Length / this.fileBlockSize) + (bytes.Length % this.fileBlockSize == 0 ? 0 : 1);

            InitBlocks();
        }

        /// <summary>
        /// Fills each block with consecutive slices of bytes. In the 101-byte example, the last
        /// block holds 101 % 40 = 21 bytes as chunks of 20 and 1, for 6 chunks in total.
        /// </summary>
        private void InitBlocksSuota()
        {
            // calculate total number of chunks 
            totalChunkCount = 0;
            blocks = new byte[numberOfBlocks][][];
            int numOfByteCopyInBlock = 0;

            for (int i = 0; i < numberOfBlocks; i++)
            {
                int blockSize = fileBlockSize;
                int chunkCount = chunksPerBlockCount;

                // last block?
                if (numOfByteCopyInBlock + fileBlockSize > bytes.Length)
                {
                    // This happens only for a final partial block; when the length is an exact
                    // multiple of the block size, every block is full.
                    blockSize = (bytes.Length) % fileBlockSize;
                    chunkCount = (blockSize / fileChunkSize) + (blockSize % fileChunkSize == 0 ? 0 : 1);
                }

                int c = 0;
                blocks[i] = new byte[chunkCount][];

                for (int b = 0; b < blockSize;)
                {
                    int chunkSize = fileChunkSize;

                    // last block?
                    if (b + fileChunkSize > blockSize)
                    {
                        // Only a block whose size isn't a multiple of the chunk size gets a
                        // shortened final chunk.
                        chunkSize = (blockSize) % fileChunkSize;   // size of the last chunk which does not fill the block
                    }

                    byte[] chunk = CopyOfRange(bytes, numOfByteCopyInBlock, numOfByteCopyInBlock + chunkSize);
                    blocks[i][c] = chunk;
                    numOfByteCopyInBlock += chunkSize;
                    c++;
                    totalChunkCount++;
                    // The offset advances by the nominal chunk size; a shortened chunk is always
                    // the block's last, so the loop ends after it.
                    b += fileChunkSize;
                }
            }
        }

        /// <summary>
        /// Copies src from start up to, but not including, end into a new array.
        /// </summary>
        private byte[] CopyOfRange(byte[] src, int start, int end)
        {
            int len = end - start;
            byte[] dest = new byte[len];
            Array.Copy(src, start, dest, 0, len);
            return dest;
        }

        private void InitBlocks()
        {
            InitBlocksSuota();
        }

        /// <summary>
        /// Returns the chunks of one block; valid indices run from 0 to GetNumberOfBlocks() - 1
        /// once SetFileBlockSize has run.
        /// </summary>
        public byte[][] GetBlock(int index)
        {
            return blocks[index];
        }

        public void Close()
        {
        }

        public int GetNumberOfBlocks() { return numberOfBlocks; }

        public int GetChunksPerBlockCount() { return chunksPerBlockCount; }

        public int GetTotalChunkCount() { return totalChunkCount; }

        /// <summary>
        /// XOR of every input byte: 01, 02 and 04 give 07, which the log prints as 0007.
        /// </summary>
        private byte CalculateCrc()
        {
            byte crc = 0;
            for (int i = 0; i < bytesAvailable; i++)
            {
                byte b = bytes[i];

                crc = (byte)(crc ^ b);
            }

            LogService.Instance.LogWrite(string.Format("Firmware CRC: {0:x4}", crc & 0xff));
            return crc;
        }

        public byte GetCrc() { return crc; }
    }
}
