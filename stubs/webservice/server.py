#!/usr/bin/env python3
"""Stand-in for the maker's web service that the launcher talks to (gcs.dll [Web] Url points here).

  python3 server.py [port] [root]     listens on 127.0.0.1:port (default 18765); root defaults to this folder.

POST /RegexLog.aspx   body <r><ID><![CDATA[id]]></ID></r>: the licence server's registration check. A stand-in
                      cannot vouch for any key, so it always refuses: the reply is ERROR (MainForm.callHttp then
                      clears ID and Key in gcs.dll).
POST /Message.aspx    same body: the head-office messages for that ID, the text of <root>/messages/<ID>.txt
                      (UTF-8); an empty reply when there is none.
GET  /Download.aspx   the files offered, the names in <root>/files/, one a line (UTF-8).
GET  /Download.aspx?file=<name>   that file's bytes (404 when it is not offered).
Paths are matched without regard to case or doubled slashes, as IIS does.
"""
import os, re, sys, urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

ROOT = os.path.abspath(sys.argv[2]) if len(sys.argv) > 2 else os.path.dirname(os.path.abspath(__file__))
MESSAGES, FILES = os.path.join(ROOT, 'messages'), os.path.join(ROOT, 'files')


class Handler(BaseHTTPRequestHandler):
    def page(self):
        url = urllib.parse.urlsplit(self.path)
        return '/' + re.sub('/+', '/', url.path).strip('/').lower(), urllib.parse.parse_qs(url.query)

    def reply(self, body, code=200, kind='text/plain; charset=utf-8'):
        if isinstance(body, str):
            body = body.encode('utf-8')
        self.send_response(code)
        self.send_header('Content-Type', kind)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        page, _ = self.page()
        data = self.rfile.read(int(self.headers.get('Content-Length') or 0)).decode('utf-8', 'replace')
        if page == '/regexlog.aspx':
            return self.reply('ERROR')
        if page == '/message.aspx':
            m = re.search(r'<ID>\s*(?:<!\[CDATA\[(.*?)\]\]>|([^<]*))\s*</ID>', data, re.S)
            uid = (m.group(1) if m and m.group(1) is not None else m.group(2) if m else '').strip()
            path = os.path.join(MESSAGES, uid + '.txt')
            if re.fullmatch(r'[\w-]+', uid) and os.path.isfile(path):
                with open(path, 'rb') as f:
                    return self.reply(f.read())
            return self.reply('')
        self.reply('not found', 404)

    def do_GET(self):
        page, query = self.page()
        if page != '/download.aspx':
            return self.reply('not found', 404)
        names = sorted(n for n in os.listdir(FILES) if os.path.isfile(os.path.join(FILES, n))) if os.path.isdir(FILES) else []
        if 'file' not in query:
            return self.reply(''.join(n + '\n' for n in names))
        name = query['file'][0]
        if name not in names:
            return self.reply('not found', 404)
        with open(os.path.join(FILES, name), 'rb') as f:
            self.reply(f.read(), kind='application/octet-stream')


if __name__ == '__main__':
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 18765
    ThreadingHTTPServer(('127.0.0.1', port), Handler).serve_forever()
