using System;
using System.Net;
using System.Net.Sockets;

namespace QUAVEVEX.Client
{
    /**
     * @date	2018/9/14
     * @brief	The worker who responsible for TCP operations with the remote server.
     */
    public class TCPConnector
    {
        /// <summary>
        /// Null until the first send opens a connection, and again after a successful close.
        /// </summary>
        private Socket tcp_socket;      /**< TCP socket instance. */
        private IPEndPoint IPEndPointServerAddr;        /**< remote server location */

        /**
         * @date	2018/9/14
         * @brief	Constructor.	
         * @param	server_addr	remote server location.
         */
        public TCPConnector(IPEndPoint server_addr)
        {
            IPEndPointServerAddr = server_addr;            
        }

        /**
         * @date	2018/9/14
         * @brief	Opens the tcp connection.
         * @details	client is having the intiative in creating TCP connections.
         * @return	true if it succeeds, false if it fails.
         */

        private bool OpenTCPConnection()
        {
            try
            {
                // IPv4 only, so the server endpoint must hold an IPv4 address or the connect
                // fails. A socket left from a dropped or failed connection is closed first.
                if (tcp_socket != null)
                    tcp_socket.Close();
                tcp_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                tcp_socket.Connect(IPEndPointServerAddr);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /**
         * @date	2018/9/14
         * @brief	Sends a message.
         * @param	msgByte	Message in Byte format.
         * @return	true if it succeeds, false if it fails.
         */       

        public bool SendMessage(byte[] msgByte)
        {
            // The socket is opened lazily and reopened whenever it is missing or disconnected; a
            // failed connect returns false rather than throwing.
            if (tcp_socket == null || tcp_socket.Connected == false)
                if (!OpenTCPConnection())
                    return false;

            try
            {
                tcp_socket.Send(msgByte);
                return true;
            }
            catch 
            {
                return false;
            }
        }       
        
        /**
         * @date	2018/9/14
         * @brief	Read the message from the stream.
         * @param	bytes_2_read	The length of the message.
         * @param	buffer  	The buffer to hold the message.
         * @return	0 - success, -1 - the TCP connection is closed. 
         */

        public int read_TCPstream(int bytes_2_read, byte[] buffer)
        {
            int bytes_left = 0;
         
            // Receive may return fewer bytes than asked, so this loops until the full length
            // arrives. For example, 10 bytes may come as 4 then 6. A length of zero returns 0 at
            // once.
            while (bytes_left < bytes_2_read)
            {
                // Requires a prior SendMessage, since the socket is only created there.
                if (!tcp_socket.Connected)
                    return -1;
                int noOfByte;

                try
                {
                    // bytes_left is the write offset, so successive pieces land in order; the
                    // buffer must hold at least bytes_2_read bytes.
                    noOfByte = tcp_socket.Receive(buffer, bytes_left, bytes_2_read - bytes_left, SocketFlags.None);
                }

                catch 
                {                    
                    return -1;
                }

                // Zero means the peer closed the connection; without this check the loop would
                // spin.
                if (noOfByte <= 0)
                    return -1;

                bytes_left += noOfByte;
            }
            
            return 0;

        }
        
        /**
         * @date	2018/9/14
         * @brief	Close the TCP connection.
         * @return	true if it succeeds, false if it fails.
         */

        public bool CloseConnection()
        {
            // Only a connected socket is closed and cleared; otherwise, or with no socket yet,
            // false is returned and the socket is kept.
            if (tcp_socket != null && tcp_socket.Connected)
            {
                try
                {
                    tcp_socket.Close();
                    tcp_socket = null;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }
    }

}
