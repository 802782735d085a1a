/*
 * Accumulates received bytes in a fixed-size array and extracts complete frames from its front.
 * AddData appends at m_UsedSize. ExistMsg checks the start mark at index 0, reads the length field
 * and, once enough bytes are present, checks the end mark. The Get and Remove methods call
 * ExistMsg first, then copy or drop the first frame by shifting the remaining bytes down to index
 * 0. Results are EnumError values: 0 for success, 1 or 2 when data is still missing, -1 or -2 for
 * a bad mark, and -999 for a copy failure. The class takes no lock.
 */
using System;


namespace Com.Bc.Lib
{
    namespace Msg
    { 
        public class GeneralMsgFrameBuffer
        {
            public enum EnumError : int
            {
                SUCCESS = 0,
                FAIL = -999,
                NOT_EXIST = 1,
                BUFFER_EMPTY = 0x02,   // 버퍼가 비었다.
                /// <summary>
                /// Negating NOT_EXIST and BUFFER_EMPTY makes these -1 and -2, so a negative result
                /// means the front bytes are not a valid frame.
                /// </summary>
                INVALID_START_MSG_MARK = -(EnumError.NOT_EXIST),		// 메시지 Parsing 시 시작 메시지를 찾지 못함
                INVALID_END_MSG_MARK = -(EnumError.BUFFER_EMPTY),  // 메시지 parsing시 끝 메시지를 맞지 못함
            };


            /// <summary>
            /// Bytes 0..m_UsedSize-1 are valid data, and parsing always begins at index 0.
            /// </summary>
            byte[] m_Buffer;
            int m_UsedSize;
            readonly int m_BufferSize;

            public int FreeSize { get { return m_BufferSize - m_UsedSize; } }

            public int UsedSize { get { return m_UsedSize; } }

            public GeneralMsgFrameBuffer(int bufferSize)
            {
                m_Buffer = new byte[bufferSize];
                m_BufferSize = bufferSize;
                m_UsedSize = 0;
            }

            public bool AddData(ref byte[] buffer, int size)
            {
                // A chunk that does not fit is refused whole and nothing is copied. For example,
                // with a buffer of 1024 and 1000 bytes used, adding 30 fails.
                if (FreeSize < size)
                {
                    return false;
                }

                try
                {
                    // Copies from index 0 of the caller's array.
                    System.Buffer.BlockCopy(buffer, 0, m_Buffer, m_UsedSize, size);
                    m_UsedSize += size;
                }
                catch
                {
                    return false;
                }

                return true;
            }

            public MethodResult ExistMsg(ref int msgSize, ref int msgFrameSize)
            {
                if (m_UsedSize <= 0) return (int)EnumError.BUFFER_EMPTY;
                

                // Fewer than 24 bytes cannot hold even a frame with an empty body.
                if (m_UsedSize < GeneralMsgFrame.MsgExtraSize) return (int)EnumError.NOT_EXIST;
                

                string msgHeader = ByteBuffer.GetValueString(ref m_Buffer, 0, GeneralMsgFrame.StartMsgMark.Length, ByteBuffer.EnumEncodingKind.UTF8);

                if (msgHeader.CompareTo(GeneralMsgFrame.StartMsgMarkString) != 0)
                {
                    return (int)EnumError.INVALID_START_MSG_MARK;
                }

                // The body length is read from the field right after the start mark, at offset 8.
                int dataLen = ByteBuffer.GetValueInt(ref m_Buffer, GeneralMsgFrame.StartMsgMark.Length, GeneralMsgFrame.MsgSizeFieldLength);

                int totalMsgLen = GeneralMsgFrame.MsgExtraSize + dataLen;

                // For example, with 50 bytes used and dataLen 30, the frame needs 54 bytes, so the
                // result is NOT_EXIST until 4 more bytes arrive.
                if (m_UsedSize < totalMsgLen) 
                {
                    return (int)EnumError.NOT_EXIST;
                }
                
                // The end mark sits at 16 + dataLen; with dataLen 30, it is at bytes 46..53.
                string tailMsg = ByteBuffer.GetValueString(ref m_Buffer, GeneralMsgFrame.StartMsgMark.Length + GeneralMsgFrame.MsgSizeFieldLength + dataLen, GeneralMsgFrame.EndMsgMark.Length, ByteBuffer.EnumEncodingKind.UTF8);

                if (tailMsg.CompareTo(GeneralMsgFrame.EndMsgMarkString) != 0)
                {
                    return (int)EnumError.INVALID_END_MSG_MARK;
                }
                
                // The ref outputs are written only on success; on every other return the callers'
                // values stay unchanged.
                msgSize = dataLen;
                msgFrameSize = totalMsgLen;

                return (int)EnumError.SUCCESS;
            }
            /// <summary>
            /// Msg Frame 모두 전체 데이터
            /// </summary>
            /// <param name="Msg"></param>
            /// <returns></returns>
            public MethodResult GetOneMsg(ref byte[] Msg, bool bRemain = false)
            {
                MethodResult result;
                int gsize = 0;
                int totalMsgFrameSize = GeneralMsgFrame.MsgExtraSize;

                result = ExistMsg(ref gsize, ref totalMsgFrameSize);

                if ((int)result != (int)EnumError.SUCCESS)
                {
                    return result;
                }

                try
                {
                    // The returned array holds the whole frame, marks and length field included.
                    Msg = new byte[totalMsgFrameSize];

                    System.Buffer.BlockCopy(m_Buffer, 0, Msg, 0, totalMsgFrameSize);

                    // With bRemain true, the frame is only copied, so the next call returns the
                    // same frame again.
                    if (!bRemain)
                    {
                        // m_Buffer에서 Msg 제거
                        System.Buffer.BlockCopy(m_Buffer, totalMsgFrameSize, m_Buffer, 0, m_UsedSize - totalMsgFrameSize);

                        // For example, with 60 bytes used and a 54-byte frame, the 6 following
                        // bytes move to index 0 and m_UsedSize becomes 6.
                        m_UsedSize -= totalMsgFrameSize;
                    }
                }
                catch (Exception )
                {
                    return (int)EnumError.FAIL;
                }

                return (int)EnumError.SUCCESS;
            }

            /// <summary>
            /// 메시지 데이터만 복사
            /// </summary>
            /// <param name="Msg"></param>
            /// <returns></returns>

            public MethodResult GetOneMsgWithoutFrameData(ref byte[] Msg, bool bRemain = false)
            {
                MethodResult result;
                int gsize = 0;
                int totalMsgFrameSize = GeneralMsgFrame.MsgExtraSize;

                result = ExistMsg(ref gsize, ref totalMsgFrameSize);

                if ((int)result != (int)EnumError.SUCCESS)
                {
                    return result;
                }

                try
                {
                    Msg = new byte[gsize];

                    // Offset 16 skips the start mark and the length field; only dataLen body bytes
                    // are copied.
                    System.Buffer.BlockCopy(m_Buffer, GeneralMsgFrame.StartMsgMarkString.Length + GeneralMsgFrame.MsgSizeFieldLength, Msg, 0, gsize);

                    if (!bRemain)
                    {
                        // m_Buffer에서 Msg 제거
                        System.Buffer.BlockCopy(m_Buffer, totalMsgFrameSize, m_Buffer, 0, m_UsedSize - totalMsgFrameSize);

                        m_UsedSize -= totalMsgFrameSize;
                    }
                }
                catch (Exception )
                {
                    return (int)EnumError.FAIL;
                }

                return (int)EnumError.SUCCESS;
            }

            public MethodResult RemoveOneMsg()
            {
                MethodResult result;
                int gsize = 0;
                int totalMsgFrameSize = GeneralMsgFrame.MsgExtraSize;

                // Drops the first frame without copying it, and fails with the same codes as
                // ExistMsg when no complete, valid frame is at the front.
                result = ExistMsg(ref gsize, ref totalMsgFrameSize);

                if ((int)result != (int)EnumError.SUCCESS)
                {
                    return result;
                }

                try
                {
                    // m_Buffer에서 Msg 제거
                    System.Buffer.BlockCopy(m_Buffer, totalMsgFrameSize, m_Buffer, 0, m_UsedSize - totalMsgFrameSize);

                    m_UsedSize -= totalMsgFrameSize;
                }
                catch (Exception)
                {
                    return (int)EnumError.FAIL;
                }

                return (int)EnumError.SUCCESS;
            }

        } // GeneralMsgFrameBuffer
    } // namespace Msg
} // namespace Com.Bc.Lib
