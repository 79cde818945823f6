# Stand-in for the activation server: refuses every activation and logs what it was sent.
# Usage: python3 stubs/activation-server.py PORT  (listens on 127.0.0.1; point clients at it
# with http_proxy=http://127.0.0.1:PORT)
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        print('activation request for', self.path, body.decode(), flush=True)
        answer = b'LS_FAIL_INVALID_ACTIVATION_KEY'
        self.send_response(200)
        self.send_header('Content-Length', str(len(answer)))
        self.end_headers()
        self.wfile.write(answer)


HTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
