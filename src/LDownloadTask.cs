/*
 * One download through UnityEngine.WWW, polled from Loader's tasks. When the transfer ends, its
 * bytes, error and sizes are kept on the task, so Dispose, which lets a transfer under way run to
 * its end, loses none of them. A timeout of 0 means none; otherwise it is in milliseconds.
 */
using System;
using UnityEngine;

public class LDownloadTask : IDisposable
{
    private WWW m_www;
    private int m_timeout;
    private DateTime m_startTime;
    private bool m_isDone;
    private bool m_isDisposed;
    private string m_errorMessage = String.Empty;
    private byte[] m_bytes = new byte[0];
    private int m_loadedBytes;
    private int m_totalBytes;

    public LDownloadTask(string url, int timeout)
    {
        m_www = new WWW(url);
        m_timeout = timeout;
        m_startTime = DateTime.Now;
    }

    public WWW WWW
    {
        get { return m_www; }
    }

    public bool IsDone
    {
        get
        {
            Poll();
            return m_isDone;
        }
    }

    /// <summary>
    /// Empty unless the download failed.
    /// </summary>
    public string ErrorMessage
    {
        get
        {
            Poll();
            return m_errorMessage;
        }
    }

    public byte[] Bytes
    {
        get
        {
            Poll();
            return m_bytes;
        }
    }

    public int LoadedBytes
    {
        get { return IsDone ? m_loadedBytes : m_www.bytesDownloaded; }
    }

    public int TotalBytes
    {
        get { return IsDone ? m_totalBytes : m_www.size; }
    }

    private void Poll()
    {
        if (m_isDone)
            return;
        if (m_www.isDone)
        {
            m_errorMessage = m_www.error ?? String.Empty;
            m_bytes = m_www.bytes;
            m_loadedBytes = m_www.bytesDownloaded;
            m_totalBytes = m_www.size;
            m_isDone = true;
            if (m_isDisposed)
                m_www.Dispose();
        }
        else if (m_timeout > 0 && (DateTime.Now - m_startTime).TotalMilliseconds > m_timeout)
        {
            m_errorMessage = "timeout " + m_www.url;
            m_isDone = true;
        }
    }

    public void Dispose()
    {
        m_isDisposed = true;
        if (m_isDone)
            m_www.Dispose();
    }
}
