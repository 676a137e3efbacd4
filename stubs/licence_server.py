# Stand-in for the licence server: answers GET Licence/Check and Licence/Register, and always refuses.
import json
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

FIELDS = {"/Licence/Check": ["computerId"], "/Licence/Register": ["computerId", "licenceKey"]}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if url.path not in FIELDS:
            self.send_error(404)
            return
        query = parse_qs(url.query)
        received = ", ".join(f"{name}={query.get(name, [''])[0]}" for name in FIELDS[url.path])
        body = json.dumps({"Success": False, "Details": f"{url.path} refused for {received}"}).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
