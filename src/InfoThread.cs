using System;
using System.Text;
using UnityEngine;
using System.Net.Sockets;
public class InfoThread
{
    public GameData gameData;
    public ClientRender clientRender;
    // Read from the socket and not yet parsed; ClientRender hands on what its handshake read.
    public string pending=string.Empty;
    private bool shouldStop;
    string tWinner=string.Empty;
    
    public InfoThread()
    {
    }

    public void processInfoMessage()
    {
		// One Receive reads at most 10025 bytes and may end inside a message or hold several, so
		// what is read waits in pending until a whole line, one message, is there.
		byte[] info_bytes=new byte[10025];         // Almacena la informacion a leer en bytes
		StringBuilder info_message = new StringBuilder();
		int bytes_read=0;
		while(!pending.Contains("\n"))
		{
			bytes_read = clientRender.ClientSocket.Receive(info_bytes);
			if(bytes_read==0)
			{
				// The manager closed the connection: no message will come.
				RequestStop();
				return;
			}
			pending+=Encoding.ASCII.GetString(info_bytes, 0, bytes_read);
		}
		info_message.Append(pending.Substring(0, pending.IndexOf('\n')+1));
		pending=pending.Substring(pending.IndexOf('\n')+1);
		// Requires at least two space-separated tokens; when the second is "FINISH", the eighth
		// token is taken as the winning team.
		if(info_message.ToString().Split(' ')[1]=="FINISH")
			
		{
			tWinner=info_message.ToString().Split(' ')[7].Trim();
			Debug.Log("FROM THREAD: going to close de connection.");
			clientRender.TeamWinner=tWinner;
			clientRender.closeConnection();
			return;
		}

		String[] info_content;
		// Splitting on spaces, parentheses and commas with empty entries removed turns nested
		// tuples into the flat field list that updateInfo indexes.
		info_content=info_message.ToString().Split(new Char [] {' ', '(', ')', ','},StringSplitOptions.RemoveEmptyEntries);
		gameData.updateInfo(info_content);
    }

    public void run()
    {
        // shouldStop is read without synchronization, and Receive blocks, so the loop only sees a
        // stop request after the next message arrives.
        while (!shouldStop)
        {
            processInfoMessage();
        }
        Debug.Log("Fin Hilo");
        
    }

    public void RequestStop()
    {
        shouldStop = true;
    }
}
